using System;

/// <summary>
/// Result of a video-ad event: the ad is playable, or the view was completed.
/// </summary>
public class ADEventArgs : EventArgs
{
    public ADEventArgs(bool result)
    {
        Result = result;
    }

    public bool Result { get; private set; }
}
