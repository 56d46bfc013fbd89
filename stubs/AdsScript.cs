// Stand-in for the ad service (banners and interstitials): no ad network. Each call prints one line, and the
// banners shown are kept, so a run shows which banners are up.
using System;
using System.Collections.Generic;

public static class AdsScript
{
    public static readonly SortedSet<string> Banners = new SortedSet<string>();

    static void Ad(string call)
    {
        Console.WriteLine("ads: " + call);
    }

    static void Banner(string place, bool show)
    {
        Ad((show ? "Show" : "Remove") + place + "Banner");
        if (show)
        {
            Banners.Add(place);
        }
        else
        {
            Banners.Remove(place);
        }
    }

    public static void ShowTopLeftBanner() => Banner("TopLeft", true);
    public static void RemoveTopLeftBanner() => Banner("TopLeft", false);
    public static void ShowTopRightBanner() => Banner("TopRight", true);
    public static void RemoveTopRightBanner() => Banner("TopRight", false);
    public static void ShowBottomRightBanner() => Banner("BottomRight", true);
    public static void RemoveBottomRightBanner() => Banner("BottomRight", false);
    public static void ShowCenterBanner() => Banner("Center", true);
    public static void RemoveCenterBanner() => Banner("Center", false);
    public static void ShowAdmob() => Ad("ShowAdmob");
    public static void ShowAdOnLevelCompleteOrPause() => Ad("ShowAdOnLevelCompleteOrPause");
    public static void ShowAdOnLevelFail() => Ad("ShowAdOnLevelFail");
}
