namespace Brinonor.OilHunt2.Ads {
    /// <summary>
    /// Saved as an int: ShowAds is 0, so a new player sees ads.
    /// </summary>
    public enum AdTier {
        ShowAds,
        ShowContinueAds,
        NoAds,
    }

    public enum AdType {
        Unknown,
        Interstitial,
        Continue,
    }

    public enum AdStatus {
        NotLoaded,
        Preloading,
        Ready,
    }

    public enum AdResult {
        Finished,
        Failed,
    }

    public enum ProviderStatus {
        NotInitialized,
        Ready,
    }
}
