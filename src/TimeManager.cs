/*
 * Keeps a game clock from a fetched server time in a singleton that persists across scenes.
 * InitStart starts a coroutine that downloads a seconds-since-1970 value. The completion handler
 * stores the time on success, but always marks sync complete, advances the loading step and fires
 * SyncSucc, even on failure. CheckTime shifts the stored time by a local UTC offset saved once in
 * game data and resets the tick baseline; Now() then adds the Environment.TickCount milliseconds
 * elapsed since then. Without a successful sync, Now() returns the device clock.
 */
using UnityEngine;
using System;
using System.Collections;

public class TimeManager : MonoBehaviour {
    public bool SyncComplete;

    #region NTP
    private const string ntpServer = "http://time.example/time";

    private static int TickCountSync;
    private static int Tick;
    public bool Sync
    {
        get;
        private set;
    }
    public Action SyncSucc;

    public static TimeManager Init;

    DateTime NetTimeNow = DateTime.Now;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later copy, so Init refers to
    /// one object.
    /// </summary>
    private void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);  //Sets this to not be destroyed when reloading scene
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);    //Destroy any other instances as soon as we spawn
        }
    }

    float lastRealTime;

    public void InitStart()
    {
        Debug.Log("Time sync");
        TimeSyn();
    }

    public void TimeSyn()
    {
        StartCoroutine(TimeSynCoroutine(TimeSynComplete));
    }

    void TimeSynComplete(bool success, DateTime time)
    {
        SyncComplete = true;
        if (success)
        {
            Sync = true;
            lastRealTime = Time.realtimeSinceStartup;
            Debug.Log(time.ToString());
            NetTimeNow = time;
        }
        LoadingOrder.Instance.LoadingStep = 2;
        if (SyncSucc != null)
            SyncSucc();
    }

    public void CheckTime()
    {
        if (GameDataManager.GameData.TimeZoneFixed == false)
        {
            // The local-minus-UTC difference is stored once, so later calls keep reusing the first
            // value.
            GameDataManager.GameData.BaseUtcOffset = (System.DateTime.Now - System.DateTime.UtcNow).Ticks;
            GameDataManager.GameData.TimeZoneFixed = true;
        }

        TickCountSync = Environment.TickCount;

        // The server value is UTC, so adding the offset turns NetTimeNow into local time; each
        // call adds the offset again.
        NetTimeNow = NetTimeNow + System.TimeSpan.FromTicks(GameDataManager.GameData.BaseUtcOffset);
    }

    
    private IEnumerator TimeSynCoroutine(Action<bool, DateTime> callback)
    {
        WWW www = new WWW(ntpServer);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            //正式時間

            DateTime newDate = new DateTime(1970, 1, 1);

            try
            {
                // The body must parse as whole seconds since 1970. A parse failure reports failure
                // together with the device's UTC time.
                long seconds = long.Parse(www.text);

                // Then add that time span to it.
                newDate = newDate.AddSeconds(seconds);

                if (callback != null)
                    callback(true, newDate);
            }
            catch
            {
                if (callback != null)
                    callback(false, System.DateTime.UtcNow);
            }
        }
        else
        {
            if (callback != null)
                callback(false, System.DateTime.UtcNow);
        }

        www.Dispose();
    }

    public DateTime Now()
    {
        if(Sync)
        {
            try
            {
                int TickCountNow = Environment.TickCount;

                // This branch covers Environment.TickCount having wrapped from int.MaxValue around
                // to negative values since the baseline.
                if (TickCountNow <= TickCountSync)
                {
                    Tick = int.MaxValue - TickCountSync + (TickCountNow - int.MinValue);
                }
                else
                {
                    Tick = TickCountNow - TickCountSync;
                }
                return NetTimeNow + System.TimeSpan.FromMilliseconds(Tick);
            }
            catch
            {
                return System.DateTime.Now;
            }
        }
        else
        {
            return System.DateTime.Now;
        }
    }


    public DateTime UtcNow()
    {
        // Subtracts the offset that CheckTime added, giving UTC.
        return Now() - System.TimeSpan.FromTicks(GameDataManager.GameData.BaseUtcOffset);
    }

    void Update()
    {
        if(Sync)
        {
        }
    }

    #endregion
}
