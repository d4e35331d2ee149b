using UniRx;

namespace Brinonor.OilHunt2.Ads {
    /// <summary>
    /// An ad network as AdManager uses it.
    /// </summary>
    public interface IAdProvider {
        ProviderStatus Status { get; }

        IObservable<Unit> Initialize();

        AdStatus AdStatus(AdType adType);

        IObservable<AdStatus> LoadAd(AdType adType);

        IObservable<AdResult> ShowAd(AdType adType);
    }
}
