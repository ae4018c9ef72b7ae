/*
 * Wraps the AppsFlyer SDK in one persistent object. Start sets the SDK up with the package name as
 * app id and routes conversion and in-app validation callbacks to a scene object named
 * AppsFlyerTrackerCallbacks. TrackIAP chooses a USD price for a purchase and sends it as a
 * purchase event.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityUtilities;

public class AppsFlyerScript : MonoBehaviour
{
    public static AppsFlyerScript Init;

    public AppsFlyerScript()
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
            return;
        }
    }

    public bool Sandbox { get { return false; } }
    // Use this for initialization
    void Start()
    {
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID(PackageManager.GetPackageName());
        AppsFlyer.setIsDebug(false);
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");

        GetUniqueID();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUserID(string id)
    {
        // Null or empty ids are ignored rather than sent.
        if (string.IsNullOrEmpty(id)) { return; }
        AppsFlyer.setCustomerUserID(id);
    }

    public void GetUniqueID()
    {
    }

    public float TrackIAP(string id, string count, float newPrice)
    {
        float purchasePrice = 0.0f;

        try
        {
            // IndexOf gives -1 for an unknown product id; IDs and USDs are read as parallel arrays
            // indexed by the same position.
            var idx = IAPInterface.IDs.ToList().IndexOf(id);
            // A caller price above 0.01 wins; otherwise the table price is used, e.g. newPrice 0
            // with the id at index 2 gives USDs[2]. With no caller price and an unknown id, 0 is
            // returned and nothing is tracked.
            if (newPrice > 0.01f)
            {
                purchasePrice = newPrice;
            }
            else
            {
                if (idx == -1)
                {
                    return purchasePrice;
                }
                purchasePrice = IAPInterface.USDs[idx];
            }
            var eventValues = new Dictionary<string, string>();
            eventValues.Add("af_currency", "USD");
            // Invariant culture keeps '.' as the decimal separator, so 1.99 is sent as "1.99"
            // whatever the device locale.
            eventValues.Add("af_revenue", purchasePrice.ToString(CultureInfo.InvariantCulture));
            eventValues.Add("af_quantity", count);

            foreach (var eVal in eventValues)
            {
                Debug.Log("#### TrackIAP : " + eVal.Key + "  :  " + eVal.Value);
            }

            AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, eventValues);
        }
        catch (Exception ex)
        {
            Debugger.Error("AppsFlyerScript TrackIAP Exception : id : {0} , count : {1} , newprice : {2} , ex : {3} || {4}", id, count, newPrice, ex.InnerException, ex.StackTrace);
        }

        // After an exception, the price chosen so far is returned, which can be nonzero if the
        // failure came after the price was set.
        return purchasePrice;
    }

    public void ValidateReceipt(string productIdentifier, string price, string currency, string transactionId)
    {
    }
}
