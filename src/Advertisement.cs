// Stand-in for the ad network's banners and interstitials: no ad service runs here, each change is printed.
using System.Collections;
using UnityEngine;

public class Advertisement : MonoBehaviour
{
	enum eBanner
	{
		NONE,
		BIG,
		SMALL
	}

	// Static: the ad SDK's banner outlives the scenes.
	static eBanner _banner = eBanner.NONE;

	void SetBanner(eBanner banner)
	{
		if (Config.Cfg.No_ADS)
			banner = eBanner.NONE;
		if (banner == _banner)
			return;

		_banner = banner;
		switch (banner)
		{
		case eBanner.BIG:
			Debug.Log("Advertisement: big banner");
			break;
		case eBanner.SMALL:
			Debug.Log("Advertisement: small banner");
			break;
		default:
			Debug.Log("Advertisement: no banner");
			break;
		}
	}

	public void ShowBigBanner()
	{
		SetBanner(eBanner.BIG);
	}

	public void HideBigBanner()
	{
		if (_banner == eBanner.BIG)
			SetBanner(eBanner.NONE);
	}

	public void ShowInterstisials()
	{
		if (!Config.Cfg.No_ADS)
			Debug.Log("Advertisement: interstitial");
	}

	public IEnumerator ShowBigBannerAndHideSmallEverySecond()
	{
		while (true)
		{
			SetBanner(eBanner.BIG);
			yield return new WaitForSeconds(1);
		}
	}

	public IEnumerator HideBigBannerAndShowSmallEverySecond()
	{
		while (true)
		{
			SetBanner(eBanner.SMALL);
			yield return new WaitForSeconds(1);
		}
	}
}
