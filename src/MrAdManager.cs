/*
 * Passes ad, review, toast and analytics calls straight to the channel SDK. Awake publishes the
 * instance in Instance, so callers need the AdManager object awake first; the event helpers are
 * static and need no instance.
 */
using System;
using UnityEngine;
using VELMENEX.APP;

/// <summary>
/// Forwards rewarded videos, interstitials, banners, the review prompt and analytics events to the channel SDK.
/// </summary>
public class MrAdManager : MonoBehaviour
{
    public static MrAdManager Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 激励视频：播放完成后执行 action，没有广告时提示。
    /// </summary>
    public void ShowIncent(Action action)
    {
        // The caller's action is tied to the reward event only, so it runs only when a video pays
        // out; the no-ad event shows a toast instead.
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, action);
        param.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () => ShowTips("暂无广告，请稍后尝试"));
        TJAds.ShowReward(param);
    }

    public void ShowTips(string text)
    {
        Api.ShowToast(text);
    }

    public void ShowBanner()
    {
        TJAds.ShowBanner();
    }

    public void ShowInsert()
    {
        TJAds.ShowInterstitial();
    }

    public void EnableCommentPanel()
    {
        TJAds.ShowReview();
    }

    public static void Event(string eventName, string label, string value)
    {
        TJAds.Event(eventName, label, value);
    }

    public static void LevelFinish(string levelId)
    {
        TJAds.Event("level_finish", levelId);
    }

    public static void LevelFail(string levelId)
    {
        TJAds.Event("level_fail", levelId);
    }
}
