// Stand-in for the AdMob ad network: no ad is fetched or drawn. It is ready once initialized, an ad
// is ready once loaded, and a shown ad closes on the next frame and must be loaded again.
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Brinonor.OilHunt2.Ads.AdMob {
    public class AdMobProvider : IAdProvider {
        readonly Dictionary<AdType, AdStatus> ads = new Dictionary<AdType, AdStatus>();

        public ProviderStatus Status { get; private set; }

        public IObservable<Unit> Initialize() {
            Status = ProviderStatus.Ready;
            return Observable.Return(Unit.Default);
        }

        public AdStatus AdStatus(AdType adType) {
            return this.ads.GetValueOrDefault(adType);
        }

        public IObservable<AdStatus> LoadAd(AdType adType) {
            this.ads[adType] = Brinonor.OilHunt2.Ads.AdStatus.Ready;
            return Observable.Return(Brinonor.OilHunt2.Ads.AdStatus.Ready);
        }

        public IObservable<AdResult> ShowAd(AdType adType) {
            return Observable.Create<AdResult>(observer => {
                var result = AdResult.Failed;
                if(AdStatus(adType) == Brinonor.OilHunt2.Ads.AdStatus.Ready) {
                    this.ads[adType] = Brinonor.OilHunt2.Ads.AdStatus.NotLoaded;
                    result = AdResult.Finished;
                }
                MainThreadDispatcher.StartUpdateMicroCoroutine(Close(observer, result));
                return Disposable.Empty;
            });
        }

        IEnumerator Close(IObserver<AdResult> observer, AdResult result) {
            observer.OnNext(result);
            observer.OnCompleted();
            yield break;
        }
    }
}
