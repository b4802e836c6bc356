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
}
