using UnityEngine;
using UnityEngine.Events;

#if UNITY_IOS
using NotificationServices = UnityEngine.iOS.NotificationServices;
using NotificationType = UnityEngine.iOS.NotificationType;
#endif
using LanguageId = Language.LanguageService.LanguageType;

public class LocalNotificationScript : MonoBehaviour
{    
    public static LocalNotificationScript Init;
    public LocalNotificationScript()
    {        
    }

    void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    void OnApplicationPause(bool paused)
    {
    }
}
