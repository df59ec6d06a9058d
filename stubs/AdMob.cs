// Stand-in for the ad service plug-in (AdMobAndroid, BannerSysVars): calls are recorded and
// logged; no banner ever loads here, so loadedBanner stays false.
using System.Collections.Generic;
using UnityEngine;

public static class AdMobAndroid
{
    public static List<string> calls = new List<string>();

    public static void hideBanner(bool hide) { Record("hideBanner(" + hide + ")"); }
    public static void refreshAd() { Record("refreshAd()"); }

    static void Record(string call)
    {
        calls.Add(call);
        Debug.Log("AdMob " + call);
    }
}

public static class BannerSysVars
{
    public static readonly bool loadedBanner = false;
}
