/*
 * Runs the skin selection screen and a coin-operated vending machine that hands out random skins.
 * Awake fills the per-skin type and condition tables. ScrollValueChangeClick maps the scroll
 * offset to a skin index and shows buy controls, a text unlock hint, or select/in-use state from
 * the saved skinState. Buying and the machine both spend the saved coin total, set skinState to 1
 * and save through MrGameController; the machine also switches a body to dynamic physics, waits,
 * then shows a reward popup. Running short of coins opens the shop with a type naming which coin
 * label to credit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class MrSkinPanel : MonoBehaviour
{
    public RectTransform recttran;
    public ScrollRect scrollRect;
    public RectTransform contentRect;
    public Sprite[] skinsSprites;
    public Image[] skinsImgs;
    public string[] skinsName;
    public Image previewImg;
    public Image usingImg;
    public Text coinTxt;
    public Button addBtn;
    public Button vendAddBtn;
    public Text skinNameTxt;
    public Button closeBtn;
    public Button selectBtn;
    public Transform unLockTrans;
    public Button buyBtn;
    public Text priceTxt;
    public Text unBuyTxt;
    /// <summary>
    /// Index of the previewed skin; set only by ScrollValueChangeClick and read by buying,
    /// selecting and the reward check.
    /// </summary>
    private int skinIndex;
    /// <summary>
    /// Price of the previewed skin, updated only when that skin has type 0.
    /// </summary>
    private int skinPrice;

    /// <summary>
    /// Keyed by skin index; the value picks the unlock path in ScrollValueChangeClick, and only
    /// value 1 skins can come from the vending machine.
    /// </summary>
    public Dictionary<int, int> skinType = new Dictionary<int, int>();
    /// <summary>
    /// 皮肤解锁条件：价格或获得方式说明
    /// </summary>
    public Dictionary<int, string> skinCondition = new Dictionary<int, string>();
    //自动售货机相关
    private bool isVending;
    public Button vendingBtn;
    public RectTransform vendingRecttran;
    public Text vendingCoinTxt;
    /// <summary>
    /// Starting position of the prize body, captured in Awake so each close can put it back.
    /// </summary>
    Vector2 getRigidAnchorPos;
    RectTransform getRigidRecttrans;
    public Rigidbody2D mechineRigid;
    public Rigidbody2D getRigid;
    public Image vendingImg;
    public RectTransform vendingRewardRecttrans;
    public Image vendingRewardImg;
    public Text vendingRewardTxt;
    //自动售货机能奖励的皮肤列表
    private List<int> canRewardSkinsList = new List<int>();

    private void Awake()
    {
        skinType.Clear();
        skinCondition.Clear();
        //skinType Value如果为1则为不用花钱解锁的皮肤 如果为0则为需要花钱解锁的皮肤 如果是5则为签到可以领取的皮肤  0需要花钱购买 1不需要花钱购买 5签到奖励
        skinType.Add(0, 1);
        skinType.Add(1, 1);
        skinType.Add(2, 1);
        skinType.Add(3, 1);
        skinType.Add(4, 1);
        skinType.Add(5, 1);
        skinType.Add(6, 1);
        skinType.Add(7, 1);
        skinType.Add(8, 1);
        skinType.Add(9, 5);
        skinType.Add(10, 1);
        skinType.Add(11, 1);
        skinType.Add(12, 1);
        skinType.Add(13, 1);

        // These strings go through int.Parse only for type 0 skins, so only those entries must be
        // numeric.
        skinCondition.Add(0, "0");
        skinCondition.Add(1, "300");
        skinCondition.Add(2, "300");
        skinCondition.Add(3, "300");
        skinCondition.Add(4, "300");
        skinCondition.Add(5, "300");
        skinCondition.Add(6, "300");
        skinCondition.Add(7, "300");
        skinCondition.Add(8, "300");
        skinCondition.Add(9, "签到获得");
        skinCondition.Add(10, "300");
        skinCondition.Add(11, "300");
        skinCondition.Add(12, "300");
        skinCondition.Add(13, "300");
        buyBtn.onClick.AddListener(() =>
        {
            // The lambda reads skinPrice at click time, so the amount charged is the one set by
            // the latest ScrollValueChangeClick.
            BuyBtnClick(skinPrice);
        });
        selectBtn.onClick.AddListener(SelectBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
        vendingBtn.onClick.AddListener(VendingBtnClick);
        // Owned skins (state 1) get their thumbnail set to opaque white; skinsImgs must be at
        // least as long as skinState.
        for (int i = 0; i < MrGameController.mrSave.skinState.Length; i++)
        {
            if (MrGameController.mrSave.skinState[i] == 1)
            {
                skinsImgs[i].color = new Color(1, 1, 1, 1);
            }
        }

        getRigidRecttrans = getRigid.GetComponent<RectTransform>();
        getRigidAnchorPos = getRigidRecttrans.anchoredPosition;
    }

    private void OnEnable()
    {
        // Refreshes both coin labels each time the panel becomes active.
        UpdateCoin();

        MrUIManager.Instance.AdObjActive(addBtn.gameObject);
        MrUIManager.Instance.AdObjActive(vendAddBtn.gameObject);
    }

    public void ScrollValueChangeClick()
    {
        // Each skin takes 200 units of scroll. For example, content x of -250 gives width 350 and
        // index 1, while x of 250 gives -0.75, which truncates to 0. Negative indices only appear
        // once x reaches 300.
        float width = 100 - contentRect.anchoredPosition.x;
        int index = (int)(width / 200);
        Debug.Log("皮肤索引：" + index);
        if (index >= skinsSprites.Length || index < 0)
        {
            Debug.Log("没有更多皮肤");
            return;
        }
        skinIndex = index;
        skinNameTxt.text = skinsName[skinIndex];
        previewImg.sprite = skinsSprites[skinIndex];
        // A locked skin hides both selection indicators and lets its type choose the unlock hint;
        // state values other than 0 and 1 change nothing.
        if (MrGameController.mrSave.skinState[skinIndex] == 0)
        {
            selectBtn.gameObject.SetActive(false);
            usingImg.enabled = false;

            switch (skinType[skinIndex])//表示需要花钱购买
            {
                case 0:
                    // Only this path updates skinPrice, which the buy button listener reads.
                    skinPrice = int.Parse(skinCondition[skinIndex]);
                    ActiveUnlockBuyType(skinPrice);
                    break;
                case 1://表示不花钱获得皮肤
                    ActiveUnlockMechineType();
                    break;
                case 5://表示不花钱获得皮肤
                    ActiveUnlockQianDaoType();
                    break;
            }
        }
        else if (MrGameController.mrSave.skinState[skinIndex] == 1)
        {
            skinsImgs[skinIndex].color = new Color(1, 1, 1, 1);
            unLockTrans.gameObject.SetActive(false);
            // An owned skin shows the in-use mark if it is the saved current skin, otherwise the
            // select button.
            if (MrGameController.mrSave.currentSkinIndex == skinIndex)
            {
                selectBtn.gameObject.SetActive(false);
                usingImg.enabled = true;
            }
            else
            {
                usingImg.enabled = false;
                selectBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 激活可解锁购买状态
    /// </summary>
    private void ActiveUnlockBuyType(int price)
    {
        // Child 0 is shown for priced skins, and child 1 for the text hints written to unBuyTxt;
        // child 2 is hidden by all three helpers.
        unLockTrans.gameObject.SetActive(true);
        unLockTrans.GetChild(0).gameObject.SetActive(true);
        unLockTrans.GetChild(1).gameObject.SetActive(false);
        unLockTrans.GetChild(2).gameObject.SetActive(false);
        priceTxt.text = "x" + price.ToString();
    }

    /// <summary>
    /// 激活自动售货机解锁方式
    /// </summary>
    private void ActiveUnlockMechineType()
    {
        unBuyTxt.text = "自动售货机";
        unLockTrans.gameObject.SetActive(true);
        unLockTrans.GetChild(0).gameObject.SetActive(false);
        unLockTrans.GetChild(1).gameObject.SetActive(true);
        unLockTrans.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// 激活签到解锁方式
    /// </summary>
    private void ActiveUnlockQianDaoType()
    {
        // Same layout as the machine hint; only the text differs.
        unBuyTxt.text = "签到获得";
        unLockTrans.gameObject.SetActive(true);
        unLockTrans.GetChild(0).gameObject.SetActive(false);
        unLockTrans.GetChild(1).gameObject.SetActive(true);
        unLockTrans.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// 购买按钮点击
    /// </summary>
    /// <param name="price"></param>
    public void BuyBtnClick(int price)
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // On success the coins drop, both coin displays refresh, the preview switches to select,
        // and the unlock is saved at once.
        if (MrGameController.mrSave.coinNum >= price)
        {
            MrGameController.mrSave.coinNum -= price;
            coinTxt.text = MrGameController.mrSave.coinNum.ToString();
            MrUIManager.Instance.mrMainPanel.UpdateCoin();
            unLockTrans.gameObject.SetActive(false);
            selectBtn.gameObject.SetActive(true);

            skinsImgs[skinIndex].color = new Color(1, 1, 1, 1);
            MrGameController.mrSave.skinState[skinIndex] = 1;
            MrGameController.Instance.SaveGameData();
            MrAdManager.Event("skin_get", "", "");
        }
        else
        {
            coinTxt.transform.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true).SetEase(Ease.Linear);
            // Type 1 tells the shop to credit this panel's main coin label after its ad.
            MrUIManager.Instance.mrShopPanel.Display(1);
        }
    }

    /// <summary>
    /// 选择皮肤按钮点击
    /// </summary>
    public void SelectBtnClick()
    {
        // The select button is only visible for owned skins, so this depends on
        // ScrollValueChangeClick having hidden it for locked ones.
        usingImg.enabled = true;
        selectBtn.gameObject.SetActive(false);

        MrGameController.mrSave.currentSkinIndex = skinIndex;
        MrGameController.Instance.SaveGameData();
    }

    public void CloseBtnClick()
    {
        InDisplay();
        MrUIManager.Instance.mrMainPanel.UpdateCoin();
    }

    #region 皮肤

    /// <summary>
    /// 打开皮肤面板
    /// </summary>
    public void Display()
    {
        // Refreshes the preview for the current scroll offset before the panel slides in.
        ScrollValueChangeClick();
        // Starting 50 units beyond the screen height keeps the panel fully out of view before the
        // slide.
        recttran.anchoredPosition = new Vector2(0, -MrGameController.Instance.UIScreenHeight - 50);
        gameObject.SetActive(true);
        recttran.DOAnchorPosY(0, 0.5f);
    }

    /// <summary>
    /// 关闭皮肤面板
    /// </summary>
    public void InDisplay()
    {
        coinTxt.text = MrGameController.mrSave.coinNum.ToString();
        recttran.DOAnchorPosY(-MrGameController.Instance.UIScreenHeight - 50, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void UpdateCoin()
    {
        coinTxt.text = MrGameController.mrSave.coinNum.ToString();
        vendingCoinTxt.text = MrGameController.mrSave.coinNum.ToString();
        UpdateCoinTextFont();
    }
    #endregion

    #region 自动售货机

    /// <summary>
    /// 自动售货机按钮点击
    /// </summary>
    public void VendingMechineBtnClick()
    {
        VendingDisplay();
    }

    /// <summary>
    /// 订购按钮点击
    /// </summary>
    public void VendingBtnClick()
    {
        // Needs 500 coins and no draw in progress; isVending stays true until
        // VendingRewardCloseBtnClick, so presses during a draw do nothing.
        if (MrGameController.mrSave.coinNum >= 500 && !isVending)
        {
            canRewardSkinsList.Clear();
            foreach (var v in skinType)
            {
                // Candidates are type 1 skins still at state 0, so the type 5 skin never comes
                // from the machine.
                if (v.Value == 1 && MrGameController.mrSave.skinState[v.Key] == 0)
                {
                    canRewardSkinsList.Add(v.Key);
                }
            }

            if (canRewardSkinsList.Count > 0)
            {
                isVending = true;
                // Coins are taken before the animation; the deduction is saved later together with
                // the unlock in GetReward.
                MrGameController.mrSave.coinNum -= 500;
                // Integer Range excludes the top, so with 3 candidates the pick is 0, 1 or 2.
                int skinRewardIndex = UnityEngine.Random.Range(0, canRewardSkinsList.Count);
                mechineRigid.transform.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true).OnComplete(() =>
                {

                    // Switching to Dynamic hands the prize body to physics; it returns to
                    // Kinematic at its stored position when the reward popup or the machine view
                    // closes.
                    getRigid.bodyType = RigidbodyType2D.Dynamic;
                    StartCoroutine(GetReward(canRewardSkinsList[skinRewardIndex]));
                });
            }
            else
            {
                // No coins are taken when every machine skin is already owned.
                MrAdManager.Instance.ShowTips("没有更多皮肤了");
            }
        }
        else if (!isVending)
        {
            // Reached only when coins are short and no draw is running, since a running draw skips
            // both branches.
            vendingCoinTxt.transform.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true).SetEase(Ease.Linear);
            MrUIManager.Instance.mrShopPanel.Display(2);
        }
    }

    /// <summary>
    /// 金币变化动画
    /// </summary>
    /// <param name="addCoinNum">增加金币数</param>
    public void CoinAnim(int addCoinNum)
    {
        PlayCoinEffect();
        // The saved total rises at once and only the label counts up over 0.5 s; for example, 120
        // plus 75 stores 195 immediately while the text ticks from 120 to 195.
        int temp = MrGameController.mrSave.coinNum;
        int dis = temp + addCoinNum;
        MrGameController.mrSave.coinNum = dis;
        DOTween.To(() => temp, x => coinTxt.text = x.ToString(), dis, 0.5f).OnComplete(() =>
        {
            // Writing the saved total again and then resizing leaves the label matching the stored
            // coins.
            coinTxt.text = MrGameController.mrSave.coinNum.ToString();
            UpdateCoinTextFont();
        });
    }

    public void PlayCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/coin");
        // Expects the coin label's first child to carry a ParticleSystem.
        coinTxt.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    public void AddCoinBtnClick()
    {
        MrUIManager.Instance.mrShopPanel.Display(1);
    }

    private void UpdateCoinTextFont()
    {
        // More than 7 characters gives size 40, 6 or 7 gives 45, and anything shorter gives 57;
        // for example, "123456" gets 45.
        if (coinTxt.text.Length > 7)
        {
            coinTxt.fontSize = 40;
        }
        else if (coinTxt.text.Length > 5)
        {
            coinTxt.fontSize = 45;
        }
        else
        {
            coinTxt.fontSize = 57;
        }

        if (vendingCoinTxt.text.Length > 7)
        {
            vendingCoinTxt.fontSize = 40;
        }
        else if (vendingCoinTxt.text.Length > 5)
        {
            vendingCoinTxt.fontSize = 45;
        }
        else
        {
            vendingCoinTxt.fontSize = 57;
        }
    }

    /// <summary>
    /// 获得奖励皮肤
    /// </summary>
    /// <param name="rewardSkinIndex"></param>
    /// <returns></returns>
    private IEnumerator GetReward(int rewardSkinIndex)
    {
        // The unlock and save happen before the one-second wait, so the skin stays granted even if
        // the panel closes before the popup appears.
        vendingRewardImg.sprite = skinsSprites[rewardSkinIndex];
        vendingRewardTxt.text = skinsName[rewardSkinIndex];
        //皮肤解锁逻辑开始
        MrUIManager.Instance.UpdateCoin();
        MrUIManager.Instance.mrMainPanel.UpdateCoin();
        // Unlocks the preview only if the awarded skin is the one currently previewed.
        if (rewardSkinIndex == skinIndex)
        {
            unLockTrans.gameObject.SetActive(false);
            selectBtn.gameObject.SetActive(true);

        }
        // Same unlock steps as BuyBtnClick, except the coins were already deducted by
        // VendingBtnClick.
        skinsImgs[rewardSkinIndex].color = new Color(1, 1, 1, 1);
        MrGameController.mrSave.skinState[rewardSkinIndex] = 1;
        MrGameController.Instance.SaveGameData();
        //皮肤解锁逻辑结束

        yield return new WaitForSeconds(1);
        // After the wait, the popup background fades from clear to 0.4 alpha while the reward card
        // slides up from -2700.
        vendingImg.color = new Color(0, 0, 0, 0);
        vendingImg.DOFade(0.4f, 0.3f);

        vendingRewardRecttrans.anchoredPosition = new Vector2(0, -2700);
        vendingImg.gameObject.SetActive(true);
        vendingRewardRecttrans.DOAnchorPosY(0, 0.3f);
    }

    /// <summary>
    /// 关闭奖励界面按钮点击
    /// </summary>
    public void VendingRewardCloseBtnClick()
    {
        // The only place that clears isVending, so the machine stays locked until this popup is
        // closed.
        getRigid.bodyType = RigidbodyType2D.Kinematic;
        getRigidRecttrans.anchoredPosition = getRigidAnchorPos;
        isVending = false;
        vendingImg.DOFade(0, 0.3f);

        vendingRewardRecttrans.DOAnchorPosY(-2700, 0.3f).OnComplete(() =>
        {
            vendingImg.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 自动售货机面板打开动画显示
    /// </summary>
    public void VendingDisplay()
    {
        vendingCoinTxt.text = MrGameController.mrSave.coinNum.ToString();
        vendingRecttran.anchoredPosition = new Vector2(0, -MrGameController.Instance.UIScreenHeight - 50);
        vendingRecttran.gameObject.SetActive(true);
        vendingRecttran.DOAnchorPosY(0, 0.5f);
    }

    /// <summary>
    /// 自动售货机面板退出动画显示
    /// </summary>
    public void VendingInDisplay()
    {
        vendingRecttran.DOAnchorPosY(-MrGameController.Instance.UIScreenHeight - 50, 0.5f).OnComplete(() =>
        {
            vendingRecttran.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 自动售货机面板关闭按钮点击
    /// </summary>
    public void VendingCloseBtnClick()
    {
        VendingInDisplay();
        // Resets the prize body but leaves isVending unchanged.
        getRigid.bodyType = RigidbodyType2D.Kinematic;
        getRigidRecttrans.anchoredPosition = getRigidAnchorPos;
    }

    /// <summary>
    /// 自动售货机面板增加金币按钮点击
    /// </summary>
    public void VendingAddCoinBtnClick()
    {
        // Type 2 makes the shop credit the vending coin label through VendingCoinAnim.
        MrUIManager.Instance.mrShopPanel.Display(2);
    }

    /// <summary>
    /// 自动售货机面板金币变化动画
    /// </summary>
    /// <param name="addCoinNum">增加金币数</param>
    public void VendingCoinAnim(int addCoinNum)
    {
        // Mirrors CoinAnim but animates the vending machine's label; UpdateCoinTextFont still
        // resizes both labels.
        VendingPlayCoinEffect();
        int temp = MrGameController.mrSave.coinNum;
        int dis = temp + addCoinNum;
        MrGameController.mrSave.coinNum = dis;
        DOTween.To(() => temp, x => vendingCoinTxt.text = x.ToString(), dis, 0.5f).OnComplete(() =>
        {
            vendingCoinTxt.text = MrGameController.mrSave.coinNum.ToString();
            UpdateCoinTextFont();
        });
    }

    public void VendingPlayCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/coin");
        // As in PlayCoinEffect, the label's first child must carry a ParticleSystem.
        vendingCoinTxt.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }
    #endregion
}
