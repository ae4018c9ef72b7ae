// Stand-in for the AppsFlyer attribution SDK (global static class AppsFlyer and AFInAppEvents).
// Attribution is not rebuilt: each call is logged with Debug.Log, and tracked events are kept in
// AppsFlyer.TrackedEvents so a test can see them.
using System.Collections.Generic;
using UnityEngine;

public static class AFInAppEvents
{
    public const string PURCHASE = "af_purchase";
}

public static class AppsFlyer
{
    /// <summary>Every trackRichEvent call: the event name and a copy of its values, oldest first.</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void init(string devKey)
    {
        Debug.Log("AppsFlyer: init");
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer: setAppID " + appId);
    }

    public static void setIsDebug(bool isDebug)
    {
        Debug.Log("AppsFlyer: setIsDebug " + isDebug);
    }

    public static void loadConversionData(string callbackObject)
    {
        Debug.Log("AppsFlyer: loadConversionData " + callbackObject);
    }

    public static void createValidateInAppListener(string callbackObject, string successMethod, string failureMethod)
    {
        Debug.Log("AppsFlyer: createValidateInAppListener " + callbackObject);
    }

    public static void setCustomerUserID(string id)
    {
        Debug.Log("AppsFlyer: setCustomerUserID " + id);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = new Dictionary<string, string>(eventValues);
        TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, values));
        var text = new List<string>();
        foreach (var pair in values)
        {
            text.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log("AppsFlyer: trackRichEvent " + eventName + " " + string.Join(", ", text));
    }
}
