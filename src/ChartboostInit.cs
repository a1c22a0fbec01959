/*
 * Caches a Chartboost interstitial at the default location when the scene starts and shows it on
 * request.
 */
using UnityEngine;
using ChartboostSDK;
public class ChartboostInit : MonoBehaviour
{
	// Use this for initialization
	void Start () 
    {
       Debug.Log("Caching Chartboost interstitial.");
       Chartboost.cacheInterstitial(CBLocation.Default);
	}

    public void ShowChartboostInterstitial()
    {
        Debug.Log("Showing Chartboost interstitial.");
        Chartboost.showInterstitial(CBLocation.Default);
    }
}
