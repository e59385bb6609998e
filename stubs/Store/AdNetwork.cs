// Stand-in for the mobile ad network SDK behind AdsController: an ad is always ready and is watched to the end at once.
using System;

public static class AdNetwork
{
    public static bool IsReady() { return true; }

    public static void Show(Action<bool> done) { done(true); }
}
