/*
 * Drives the ad manager through a freshly started app and checks what it allows: when an ad can be
 * shown, what a show does to sound and ad state, and how the player's ad tier is changed and
 * saved. Time passes only through Engine.Step, so each wait in seconds is a step of that length.
 */
using UniRx;
using UnityEngine;
using Xunit;
using Brinonor.OilHunt2.Ads;

namespace Brinonor.OilHunt2.Tests
{
	public class AdTests
	{
		[Fact]
		public void InterstitialWaitsForTheStartTimeout()
		{
			AdManager ads = App.Start().Ads;
			ads.LoadAdSubscribe(AdType.Interstitial);

			// Right after start an interstitial is held back; 60 seconds of steps later the same
			// check passes.
			Assert.False(ads.CanShowUserAds(AdType.Interstitial));
			Engine.Step(60);
			Assert.True(ads.CanShowUserAds(AdType.Interstitial));
		}

		[Fact]
		public void GateFollowsProviderAdStatusAndTier()
		{
			AppManager app = App.Start(step: false);
			// Before the first step the app has not started, so even the call with true reports
			// false.
			Assert.False(app.Ads.CanShowUserAds(AdType.Unknown, true));

			Engine.Step(1);
			AdManager ads = app.Ads;
			ads.LoadAdSubscribe(AdType.Unknown);
			Assert.True(ads.CanShowUserAds(AdType.Unknown));

			Engine.Step(60);
			// The Continue ad was never loaded: the plain check fails, while passing true makes it
			// pass.
			Assert.False(ads.CanShowUserAds(AdType.Continue));
			Assert.True(ads.CanShowUserAds(AdType.Continue, true));

			ads.LoadAdSubscribe(AdType.Interstitial);
			// ShowContinueAds blocks interstitials but still lets the Continue check with true
			// through; NoAds blocks even Unknown.
			ads.AdTierSet(AdTier.ShowContinueAds);
			Assert.False(ads.CanShowUserAds(AdType.Interstitial));
			Assert.True(ads.CanShowUserAds(AdType.Continue, true));

			ads.AdTierSet(AdTier.NoAds);
			Assert.False(ads.CanShowUserAds(AdType.Unknown));
		}

		[Fact]
		public void InterstitialCooldownRestartsOnlyAfterAFinishedShow()
		{
			AdManager ads = App.Start().Ads;
			Engine.Step(60);

			// This show comes before any load, so it does not finish and the interstitial stays
			// showable once loaded.
			ads.ShowAd(AdType.Interstitial).Subscribe();
			Engine.Step(1);
			ads.LoadAdSubscribe(AdType.Interstitial);
			Assert.True(ads.CanShowUserAds(AdType.Interstitial));

			ads.ShowAd(AdType.Interstitial).Subscribe();
			Engine.Step(1);
			ads.LoadAdSubscribe(AdType.Interstitial);
			// The loaded ad finishes, so the cooldown starts: it is still closed now and open
			// again 81 seconds later.
			Assert.False(ads.CanShowUserAds(AdType.Interstitial));
			Engine.Step(81);
			Assert.True(ads.CanShowUserAds(AdType.Interstitial));
		}

		[Fact]
		public void LoadedAdReadsReady()
		{
			AdManager ads = App.Start().Ads;

			Assert.Equal(AdStatus.NotLoaded, ads.AdStatus(AdType.Continue));
			ads.LoadAdSubscribe(AdType.Continue);
			Assert.Equal(AdStatus.Ready, ads.AdStatus(AdType.Continue));
		}

		[Fact]
		public void ShownAdMutesUntilItClosesAndSetsTheTier()
		{
			AppManager app = App.Start();
			app.PlayerData.sounds.Value = false;
			app.Ads.LoadAdSubscribe(AdType.Continue);
			AudioListener.volume = 1;

			int results = 0;
			app.Ads.ShowAd(AdType.Continue).Subscribe(result => {
				Assert.Equal(AdResult.Finished, result);
				results++;
			});
			// The show mutes at once, even though sounds are off at this point.
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal(AdTier.ShowContinueAds, app.Ads.PlayerTier);

			// Sounds are turned on during the show, so the close restores the volume to 1, not 0.
			app.PlayerData.sounds.Value = true;
			Engine.Step(1);
			Assert.Equal(1, results);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(AdStatus.NotLoaded, app.Ads.AdStatus(AdType.Continue));
		}

		[Fact]
		public void TierIsSavedAndReadBackOnANewStart()
		{
			// A fresh save starts at ShowAds; keepSave: true makes the next start read the tier
			// back from disk.
			Assert.Equal(AdTier.ShowAds, App.Start().Ads.PlayerTier);

			App.Start().Ads.AdTierSet(AdTier.ShowContinueAds);
			AdManager ads = App.Start(keepSave: true).Ads;
			Assert.Equal(AdTier.ShowContinueAds, ads.PlayerTier);

			ads.AdTierSkipContinue();
			Assert.Equal(AdTier.ShowAds, App.Start(keepSave: true).Ads.PlayerTier);
		}

		[Fact]
		public void PurchaseSavesNoAdsWhichSkipContinueLeavesAlone()
		{
			AppManager app = App.Start(step: false);
			// Setting the purchase before the first step means start-up saves NoAds, which
			// AdTierSkipContinue then leaves unchanged.
			app.Store.HasPurchased = true;
			Engine.Step(1);

			AdManager ads = App.Start(keepSave: true).Ads;
			Assert.Equal(AdTier.NoAds, ads.PlayerTier);
			ads.AdTierSkipContinue();
			Assert.Equal(AdTier.NoAds, ads.PlayerTier);
		}
	}
}
