/*
 * Starts the Android ad plugin and places one banner at top center.
 */
using UnityEngine;

public class Admob : MonoBehaviour
{
	void Start(){
		AdMobAndroid.init("YOUR_ADMOB_AD_UNIT_ID");
		CreateBanner();
	}

	void CreateBanner(){
		AdMobAndroid.createBanner(AdMobAndroidAd.Banner, AdMobAdPlacement.TOP_CENTER);
		}
}
