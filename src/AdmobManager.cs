/*
 * Wraps one Google Mobile Ads interstitial behind a scene singleton that is found on first access.
 * RequestInterstitial builds and loads a fresh ad unless one is already loading or loaded.
 * RequestingFlag is set before the load and cleared by the loaded and failed handlers.
 * ShowInterstitial displays the ad only after it has loaded.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour {

	private static AdmobManager mInstance = null;
    public static AdmobManager Instance
    {
        get
        {
            if (mInstance)
            {
                return mInstance;
            }

            mInstance = FindObjectOfType<AdmobManager>();
            // Keeps this object across scene loads, so the interstitial and RequestingFlag survive
            // the scene 0 reload that restarts a game.
            DontDestroyOnLoad(mInstance.gameObject);
            mInstance.Initialize();
            return mInstance;
        }
    }

    private void Initialize()
    {

    }

    private bool RequestingFlag;
    private InterstitialAd Interstitial;
    public void RequestInterstitial()
    {
        // Returns early while a load is pending or a loaded ad is waiting, so the request made at
        // each game start does not throw away a ready ad.
        if (RequestingFlag || (Interstitial != null && Interstitial.IsLoaded()))
        {
            return;
        }

        if (Interstitial != null)
        {
            Interstitial.Destroy();
        }

        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        Interstitial = new InterstitialAd(adUnitId);

        Interstitial.OnAdLoaded += HandleInterstitialLoaded;
        Interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        Interstitial.OnAdOpening += HandleInterstitialOpened;
        Interstitial.OnAdClosed += HandleInterstitialClosed;
        Interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Set before LoadAd so a second call made before any result arrives returns early; a
        // failed load clears it, which lets the next call retry.
        RequestingFlag = true;
        Interstitial.LoadAd(createAdRequest());
    }

    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("TEST_DEVICE_ID")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    public void ShowInterstitial()
    {
        // RequestInterstitial must have run first, because Interstitial is only created there; an
        // ad that has not loaded is silently skipped.
        if (Interstitial.IsLoaded())
        {
            Interstitial.Show();
        }
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        RequestingFlag = false;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RequestingFlag = false;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        
    }

    private void HandleInterstitialClosing(object sender, EventArgs args)
    {

    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {

    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {

    }

}
