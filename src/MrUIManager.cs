using System;
using UnityEngine;
using VELMENEX.APP;

/// <summary>
/// Holds the panels and the loading overlay, and refreshes the coin counters of the panels other than the main menu.
/// </summary>
public class MrUIManager : MonoBehaviour
{
    public static MrUIManager Instance;

    public MrMainPanel mrMainPanel;
    public MrGamePanel mrGamePanel;
    public MrResultPanel mrResultPanel;
    public MrShopPanel mrShopPanel;
    public MrUnLockPanel mrUnLockPanel;
    public MrLoading mrLoading;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// load 在遮罩完全显示后执行，start 在遮罩淡出后执行。
    /// </summary>
    public void LevelLoadingAnim(Action start, Action load)
    {
        mrLoading.PlayLoading(start, load);
    }

    /// <summary>
    /// 广告相关按钮只在广告开启时显示。
    /// </summary>
    public void AdObjActive(GameObject obj)
    {
        obj.SetActive(TJCfg.adOpen);
    }

    public void OPPOAdActive(GameObject obj, bool isActive)
    {
        obj.SetActive(isActive && Api.channel == "oppo");
    }

    public void UpdateCoin()
    {
        mrResultPanel.UpdateCoin();
        mrGamePanel.skipPanel.UpdateCoin();
        mrMainPanel.mrSkinPanel.UpdateCoin();
    }
}
