// Stand-in for the channel/ad SDK: no ad is shown; a rewarded video pays out while TJCfg.adOpen, the rest is logged.
using System;
using System.Collections.Generic;

namespace VELMENEX.DevKit
{
    public enum EventType
    {
        发放奖励,
        没有广告
    }
}

public static class TJCfg
{
    public static bool adOpen = true;
}

public static class TJAds
{
    public class Param
    {
        public Dictionary<VELMENEX.DevKit.EventType, Action> cbi = new Dictionary<VELMENEX.DevKit.EventType, Action>();
    }

    public static void ShowReward(Param param)
    {
        var type = TJCfg.adOpen ? VELMENEX.DevKit.EventType.发放奖励 : VELMENEX.DevKit.EventType.没有广告;
        Console.WriteLine("TJAds.ShowReward: " + type);
        if (param.cbi.TryGetValue(type, out Action action))
        {
            action?.Invoke();
        }
    }

    public static void ShowInterstitial() => Console.WriteLine("TJAds.ShowInterstitial");

    public static void ShowBanner() => Console.WriteLine("TJAds.ShowBanner");

    public static void ShowReview() => Console.WriteLine("TJAds.ShowReview");

    public static void Event(string name, params string[] values) => Console.WriteLine("TJAds.Event: " + name + " " + string.Join(",", values));
}
