/*
 * Declares an ad service for listing providers and banner positions, showing interstitial,
 * rewarded and banner ads, and hiding banners.
 */
using System;

public interface IADManager
{
	string[] GetADProviders();

	void ShowInterstitial(string provider = "default");

	void ShowRewardInterstitial(Action onSuccess, string provider = "default");

	string[] GetBannerPositions();

	void ShowBanner(string position = "default", string provider = "default");

	void HideBanner(string provider = "default");

	void ResetIDs();
}
