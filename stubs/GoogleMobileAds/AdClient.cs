// Stand-in for the ad network's client: no ad network can be reached, so a request is filled once it is made,
// and showing an ad prints its ad unit and uses the loaded ad up.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	internal class AdClient : IGoogleMobileAdsInterstitialClient, IGoogleMobileAdsBannerClient
	{
		private string adUnitId;
		private bool loaded;

		public void CreateInterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void ShowInterstitial()
		{
			if (loaded)
				Console.WriteLine("Ad shown: " + adUnitId);
			loaded = false;
		}

		public void ShowBannerView()
		{
			Console.WriteLine("Banner shown: " + adUnitId);
		}

		public void HideBannerView()
		{
			Console.WriteLine("Banner hidden: " + adUnitId);
		}

		public void DestroyInterstitial()
		{
			loaded = false;
		}

		public void DestroyBannerView()
		{
			loaded = false;
		}
	}
}
