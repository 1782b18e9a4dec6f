// Stand-in for the Google Mobile Ads plugin (GoogleMobileAdsPlugin). No ad is fetched or shown:
// each banner call is printed.
using StandIn;

public static class GoogleMobileAdsPlugin
{
	public enum AdSize { SmartBanner }

	public static void CreateBannerView(string publisherId, AdSize adSize, bool positionAtTop)
	{
		Player.Print("banner: created " + adSize);
	}

	public static void RequestBannerAd(bool isTesting)
	{
		Player.Print("banner: requested");
	}

	public static void ShowBannerView()
	{
		Player.Print("banner: shown");
	}

	public static void HideBannerView()
	{
		Player.Print("banner: hidden");
	}
}
