// Stand-in for the Vungle SDK (global static class Vungle). Ads are not rebuilt: no ad is ever
// playable. init answers adPlayableEvent(false) one frame later; playAdWithOptions plays nothing and,
// one frame later, reports an unfinished view (onAdFinishedEvent, IsCompletedView false, nothing
// watched) and adPlayableEvent(false), so a caller that paused for the ad resumes.
using System;
using System.Collections.Generic;
using UnityEngine;

// The events of a filled or played ad are never raised: no ad fills.
#pragma warning disable CS0067

public class AdFinishedEventArgs : EventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
}

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<double, double> onAdViewedEvent;
    public static event Action<bool> adPlayableEvent;
    public static event Action<string> onLogEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        Debug.Log("Vungle: init; no ad is playable.");
        StandIns.NextFrame.Run(() => RaisePlayable(false));
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Debug.Log("Vungle: playAdWithOptions; no ad is playable, nothing plays.");
        StandIns.NextFrame.Run(() =>
        {
            if (onLogEvent != null)
            {
                onLogEvent("No ad is playable.");
            }
            if (onAdFinishedEvent != null)
            {
                onAdFinishedEvent(new AdFinishedEventArgs());
            }
            RaisePlayable(false);
        });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }

    private static void RaisePlayable(bool playable)
    {
        if (adPlayableEvent != null)
        {
            adPlayableEvent(playable);
        }
    }
}
