// Stand-in for the Detonator explosion package (global MonoBehaviour Detonator). Nothing is drawn:
// the component holds the size and detail the scripts set.
using UnityEngine;

public class Detonator : MonoBehaviour
{
    public float size;
    public float detail;
}
