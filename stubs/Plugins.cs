// Stand-ins for the plug-ins: 2D Toolkit's text mesh and sprite from texture (they keep what is set; nothing
// is drawn), the AdMob Android plug-in (it keeps the ad unit and the banner asked for; no ad is served) and
// Apsalar analytics (events are kept in memory; nothing is sent).
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text;
	public void Commit () { }
}

public class tk2dSpriteFromTexture : MonoBehaviour {
	public Texture texture;
	public void ForceBuild () { }
}

public enum AdMobAndroidAd { Banner }

public enum AdMobAdPlacement { TOP_CENTER }

public static class AdMobAndroid {
	public static string adUnitId, banner;
	public static void init (string publisherId) => adUnitId = publisherId;
	public static void createBanner (AdMobAndroidAd type, AdMobAdPlacement placement) => banner = adUnitId + " " + type + " " + placement;
}

public static class Apsalar {
	public static List<string> events = new List<string>();
	public static void SendEvent (string name) => events.Add(name);
}
