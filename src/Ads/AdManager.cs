/*
 * Decides whether ads may be shown, then loads and shows them through an AdMob-backed provider,
 * using provider readiness, a saved player ad tier and time-based cooldowns. The constructor
 * registers the static instance and Initialize starts the provider. Setup must run before any ad
 * checks, because it sets the tier and the interstitial timestamp. ShowAd mutes audio while an ad
 * plays and updates the tier or the cooldown from the outcome.
 */
using Brinonor.OilHunt2.Ads;
using Brinonor.OilHunt2.Ads.AdMob;
using UniRx;
using UnityEngine;

namespace Brinonor.OilHunt2.Ads {
    public class AdManager : ISubSystem {
        private readonly IAdProvider adProvider;
        private AdTier playerTier;
        public static AdManager Instance { get; protected set; }

        public AdTier PlayerTier { get { return playerTier; } }

        public float LastInterstitialShow { get; protected set; }

        public AdManager() {
            // The most recently constructed manager becomes the shared instance.
            Instance = this;
            Debug.Log("Ad manager init");
            Debug.Log("Init admob ads");
            this.adProvider = new AdMobProvider();
        }

        public IObservable<Unit> Initialize() {
            return this.adProvider.Initialize();
        }

        public void Setup(AppManager app) {
            // Backdating by the timeout lets the first interstitial pass the cooldown: at
            // Time.time 5 with a timeout of 80 this stores -75, so the gap is already 80.
            LastInterstitialShow = Time.time - AdSettings.Instance.interstitialTimeout;
            // A purchase overrides any saved tier.
            if(app.Store.HasPurchased) {
                AdTierSet(AdTier.NoAds);
            }
            else {
                AdTierLoad();
            }
        }

        public ProviderStatus Status => this.adProvider.Status;


        public bool IsReady => adProvider.Status == ProviderStatus.Ready;


        public bool CanShowUserAds(AdType adType, bool ignoreValidity = false) {
            if(this.adProvider.Status != ProviderStatus.Ready) return false;
            var adStatus = this.adProvider.AdStatus(adType);
            var valid = adStatus == Brinonor.OilHunt2.Ads.AdStatus.Ready || adStatus == Brinonor.OilHunt2.Ads.AdStatus.Preloading;

            Debug.LogFormat("Can show user ads? current ad status: {0}, valid: {1}", adStatus, valid);
            // ignoreValidity skips only the load-state check; provider readiness and the tier
            // checks still apply.
            if(!valid && !ignoreValidity) return false;
            if(this.playerTier == AdTier.NoAds) return false;
            if(this.playerTier == AdTier.ShowContinueAds && adType == AdType.Interstitial) return false;

            // Unknown returns before the start-up delay and the interstitial cooldown are checked.
            if(adType == AdType.Unknown) return true;
            if(Time.time - AppManager.Instance.AppStartTime < AdSettings.Instance.startTimeout) return false;

            if(adType == AdType.Interstitial) {
                var timePassed = Time.time - this.LastInterstitialShow;
                var show = timePassed >= AdSettings.Instance.interstitialTimeout;
                Debug.LogFormat("Time since interstitial {0}, can show: {1}", timePassed, show);
                return show;
            }
            return true;
        }

        public void LoadAdSubscribe(AdType adType) {
            // Fire-and-forget load whose subscription ends when the app manager is destroyed.
            LoadAd(adType)
                .TakeUntilDestroy(AppManager.Instance)
                .Subscribe();
        }

        public IObservable<AdStatus> LoadAd(AdType adType) {
            return this.adProvider.LoadAd(adType);
        }

        public AdStatus AdStatus(AdType adType) {
            return this.adProvider.AdStatus(adType);
        }

        public IObservable<AdResult> ShowAd(AdType adType) {
            if(adType == AdType.Continue) {
                AdTierSet(AdTier.ShowContinueAds);
            }
            // Share lets the internal result handler and the caller's subscription use one
            // underlying show.
            var result = this.adProvider.ShowAd(adType).Share();
            var appMgr = AppManager.Instance;
            AudioListener.volume = 0f;
            result.TakeUntilDestroy(appMgr).Subscribe(adResult => {
                // Audio stays muted from the start of the show until a result arrives, then
                // follows the player's sound setting.
                AudioListener.volume = appMgr.PlayerData.sounds.Value ? 1f : 0f;
                // A failed interstitial leaves the timestamp unchanged, so the cooldown does not
                // restart.
                if(adType == AdType.Interstitial && adResult != AdResult.Failed) {
                    this.LastInterstitialShow = Time.time;
                }
            });
            return result;
        }

        public void AdTierSet(AdTier tier) {
            playerTier = tier;
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(playerTier.ToString());

            var app = AppManager.Instance;
            // Uses the same key and flag that AdTierLoad reads, and the data is saved immediately.
            app.SaveManager.SetValue<int>("AdTier", (int)this.playerTier, true);
            app.DataSave();
            Debug.LogFormat("Ad tier set to: {0}", tier);
        }

        private void AdTierLoad() {
            this.playerTier = (AdTier)AppManager.Instance.SaveManager.GetValue<int>("AdTier", 0, true);
        }

        public void AdTierSkipContinue() {
            // Only ShowContinueAds drops to ShowAds; other tiers are kept.
            if(this.playerTier == AdTier.ShowContinueAds) {
                AdTierSet(AdTier.ShowAds);
            }
        }
    }
}
