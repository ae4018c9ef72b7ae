/*
 * Holds one pay-table row's three icon images and description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayTableDetails : MonoBehaviour
{
    public Image icon1;
    public Image icon2;
    public Image icon3;
    public Text DescText;
}
