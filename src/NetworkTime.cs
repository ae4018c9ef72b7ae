/*
 * Fetches the current time from a web endpoint whose body is Unix seconds as plain text and hands
 * it to a callback. NowUtc builds a private instance and runs its Start coroutine on TimeManager,
 * so TimeManager.Init must exist before NowUtc is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkTime
{
    private const string ntpServer = "http://timeserver.example/time";

    System.Action<bool, DateTime> callback;

    NetworkTime(System.Action<bool, DateTime> callback)
    {
        this.callback = callback;
    }

    IEnumerator Start()
    {                
        var www = new WWW(ntpServer);
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {            
            // Epoch base: a body of 60 yields 1970-01-01 00:01:00.
            DateTime dt = new DateTime(1970, 1, 1);
            try
            {
                var seconds = long.Parse(www.text);
                dt = dt.AddSeconds(seconds);

                if (this.callback != null)
                    this.callback(true, dt);
            }
            catch
            {
                // Text that does not parse reports false, with the device clock's UtcNow as a
                // fallback.
                if (this.callback != null)
                    this.callback(false, DateTime.UtcNow);
            }
        }
        else
        {            
            if (this.callback != null) 
                this.callback(false, DateTime.UtcNow);
        }

        www.Dispose();
    }

    public static void NowUtc(System.Action<bool, DateTime> completed)
    {                
        // Runs as a coroutine on the persistent TimeManager.
        TimeManager.Init.StartCoroutine(new NetworkTime(completed).Start());
    }
}
