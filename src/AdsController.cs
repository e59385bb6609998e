/*
 * Shows ads through the ad network. IncrementCounter counts the screens left (menu, restart),
 * AnyAdsReady asks the network, ShowAds calls back onDone once the ad has been watched to the end,
 * else onFailed.
 */
using System;

public class AdsController : BehaviourSingleton<AdsController>
{
    int counter;

    public void IncrementCounter()
    {
        counter++;
    }

    public bool AnyAdsReady()
    {
        return AdNetwork.IsReady();
    }

    public void ShowAds(Action onDone, Action onFailed)
    {
        AdNetwork.Show(watched => { if (watched) onDone(); else onFailed(); });
    }
}
