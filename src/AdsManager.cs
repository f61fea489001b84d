/*
 * Sets up AdMob interstitial ads on Android and shows one when Gameover is called, unless the
 * saved player asset has ads removed. Awake initializes the controller, subscribes to its loaded
 * and opened events and requests the first ad. Those events set and clear a readiness flag, which
 * Gameover checks before showing an ad. OnDestroy removes both subscriptions and ignores any
 * exception raised while doing so.
 */
using UnityEngine;
using SA.Common.Pattern;
using Gameplay;

/// <summary>
/// Ads manager.
/// </summary>
public class AdsManager : MonoBehaviour 
{
	private const     string INTERSTISIALS_AD_UNIT_ID	= "YOUR_INTERSTITIAL_AD_UNIT_ID";
	/// <summary>
	/// True from the loaded event until the opened event; Gameover shows an ad only while this is
	/// set.
	/// </summary>
	private bool IsInterstisialsAdReady; 

	void Awake()
	{
		if(!BinaryDataManager.Instance.PlayerInGameAsset.RemoveAds)
		{
			AndroidAdMobController.Instance.Init (string.Empty, INTERSTISIALS_AD_UNIT_ID);
			AndroidAdMobController.Instance.SetInterstisialsUnitID (INTERSTISIALS_AD_UNIT_ID);
			
			AndroidAdMobController.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
			AndroidAdMobController.Instance.OnInterstitialOpened += OnInterstisialsOpen;
			
			LoadInterstitialAd ();

		}
	}

	void OnInterstisialsLoaded () 
	{
		IsInterstisialsAdReady = true;
	}
	
	void OnInterstisialsOpen () 
	{	
		IsInterstisialsAdReady = false;
	}

	
	void StartInterstitialAd () 
	{
		AndroidAdMobController.Instance.StartInterstitialAd ();
	}
	
	void LoadInterstitialAd () 
	{
		AndroidAdMobController.Instance.LoadInterstitialAd ();
	}

	void ShowInterstitialAd () 
	{
		AndroidAdMobController.Instance.ShowInterstitialAd ();
	}


	void OnDestroy()
	{
		try
		{
				AndroidAdMobController.Instance.OnInterstitialLoaded -= OnInterstisialsLoaded;
				AndroidAdMobController.Instance.OnInterstitialOpened -= OnInterstisialsOpen;
		}
		catch
		{
				
		}
	}

	public void Gameover()
	{

		if(BinaryDataManager.Instance.PlayerInGameAsset.RemoveAds)
			return;

		if(IsInterstisialsAdReady)
			ShowInterstitialAd ();
	}
}
