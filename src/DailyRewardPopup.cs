/*
 * Destroys the popup when the back key is pressed; OnDestroy rescinds the handler using the key
 * returned at registration.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : MonoBehaviour
{
    string key;

    void Start()
    {
        key = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, true);
    }

    bool BackKeyPressed(string key)
    {
        Destroy(gameObject);
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(key);
    }

    void Update()
    {

    }
}
