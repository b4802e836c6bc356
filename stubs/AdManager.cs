// Stands in for the ad service: keeps the remove-ads flag and the mute event; plays no ad.
using System;

public static class AdManager
{
    public static event Action<bool> OnMuteAudioSources;

    public static bool HasRemovedAds { get; private set; }

    public static void Init(bool hasRemovedAds)
    {
        HasRemovedAds = hasRemovedAds;
    }

    /// <summary>
    /// Raises the mute event as an ad's start (true) and end (false) would; no ad plays here, so
    /// only the host or a test calls it.
    /// </summary>
    public static void MuteAudioSources(bool mute)
    {
        if (OnMuteAudioSources != null)
        {
            OnMuteAudioSources(mute);
        }
    }
}
