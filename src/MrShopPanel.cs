/*
 * Shows a coin shop sheet with a slide-and-fade animation and, after a rewarded ad completes,
 * grants a random coin amount to whichever panel opened it. Display records the caller's type.
 * VideoBtnClick's ad callback later uses that type to pick the panel whose coin effect and count
 * are updated, then hides the shop and writes the save.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MrShopPanel : MonoBehaviour
{
    public Image bgImg;
    public RectTransform recttrans;

    public Button videoBtn;

    public Button closeBtn;

    /// <summary>
    /// Set by Display. The values mean 0 main panel, 1 skin panel, 2 skin panel's vending view, 3
    /// skip panel, 4 result panel.
    /// </summary>
    private int comeType;

    private void Awake()
    {
        videoBtn.onClick.AddListener(VideoBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    public void Display(int type)
    {
        comeType = type;
        gameObject.SetActive(true);
        bgImg.color = new Color(0, 0, 0, 0);
        bgImg.DOFade(0.4f, 0.3f);

        recttrans.anchoredPosition = new Vector2(0, -2700);
        recttrans.DOAnchorPosY(0, 0.3f);
    }

    public void InDisplay()
    {
        bgImg.DOFade(0, 0.3f);

        recttrans.DOAnchorPosY(-2700, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void CloseBtnClick()
    {
        InDisplay();
    }

    public void VideoBtnClick()
    {
        MrAdManager.Event("new_gold_ad", "", "");
        MrAdManager.Instance.ShowIncent(() =>
        {
            // Integer Range excludes the upper bound, so the grant is 50 to 99 coins.
            int getCoinNum = UnityEngine.Random.Range(50, 100);
            // Any other type adds no coins, yet the shop still closes and the data is saved.
            switch (comeType)
            {
                case 0:
                    MrUIManager.Instance.mrMainPanel.PlayCoinEffect();
                    MrUIManager.Instance.mrMainPanel.CoinAnim(getCoinNum);
                    break;
                case 1:
                    MrUIManager.Instance.mrMainPanel.mrSkinPanel.PlayCoinEffect();
                    MrUIManager.Instance.mrMainPanel.mrSkinPanel.CoinAnim(getCoinNum);
                    break;
                case 2:
                    MrUIManager.Instance.mrMainPanel.mrSkinPanel.PlayCoinEffect();
                    MrUIManager.Instance.mrMainPanel.mrSkinPanel.VendingCoinAnim(getCoinNum);
                    break;
                case 3:
                    MrUIManager.Instance.mrGamePanel.skipPanel.PlayCoinEffect();
                    MrUIManager.Instance.mrGamePanel.skipPanel.CoinAnim(getCoinNum);
                    break;
                case 4:
                    MrUIManager.Instance.mrResultPanel.PlayCoinEffect();
                    MrUIManager.Instance.mrResultPanel.CoinAnim(getCoinNum);
                    break;
            }
            InDisplay();
            Debug.Log("获得金币：" + getCoinNum);
            // Runs after the coin animation call, so for the skin panel methods the already-raised
            // coin total is what gets saved.
            MrGameController.Instance.SaveGameData();
            MrAdManager.Event("gold_ad", "", "");
        });
    }
}
