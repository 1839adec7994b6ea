/*
 * Handles the choices offered after a failed last shot, using the coin total stored in
 * MrGameController.mrSave.coinNum. Button listeners are attached once in Awake, and every enable
 * refreshes the coin text and lets MrUIManager set the add-coins button's visibility. Skipping
 * spends coins, hides the panel through MrGamePanel and hands off to MrResultPanel. Restarting
 * reloads the level behind MrUIManager's loading animation, and going home returns to MrMainPanel.
 * Restart and home both clear MrGameController.isStart themselves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel shown when the last shot fails: skip the level for 200 coins, replay it, go home, or open the coin shop.
/// </summary>
public class MrSkipPanel : MonoBehaviour
{
    public Text coinTxt;
    public Button addBtn;
    public Button skipBtn;
    public Button restartBtn;
    public Button homeBtn;

    void Awake()
    {
        addBtn.onClick.AddListener(AddCoinBtnClick);
        skipBtn.onClick.AddListener(SkipBtnClick);
        restartBtn.onClick.AddListener(RestartBtnClick);
        homeBtn.onClick.AddListener(HomeBtnClick);
    }

    void OnEnable()
    {
        UpdateCoin();
        MrUIManager.Instance.AdObjActive(addBtn.gameObject);
    }

    public void UpdateCoin()
    {
        coinTxt.text = MrGameController.mrSave.coinNum.ToString();
    }

    public void CoinAnim(int addCoinNum)
    {
        int tempCoinNum = MrGameController.mrSave.coinNum;
        int beAddedCoin = tempCoinNum + addCoinNum;
        // The saved total jumps at once and only the label counts up: adding 50 to 120 stores 170
        // immediately while the text runs from 120 to 170 over 0.5 s, and UpdateCoin then writes
        // the exact saved value.
        MrGameController.mrSave.coinNum = beAddedCoin;
        DOTween.To(() => tempCoinNum, x => coinTxt.text = x.ToString(), beAddedCoin, 0.5f).OnComplete(UpdateCoin);
    }

    public void PlayCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/coin");
        // Relies on the coin label's first child carrying a ParticleSystem; without one this
        // throws.
        coinTxt.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// 200 金币跳过：本关记为零星通关，然后同结算面板的下一关按钮。
    /// </summary>
    public void SkipBtnClick()
    {
        // Exactly 200 coins is enough to skip.
        if (MrGameController.mrSave.coinNum >= 200)
        {
            MrGameController.mrSave.coinNum -= 200;
            UpdateCoin();
            MrUIManager.Instance.mrGamePanel.InDisplaySkipPanel();
            // SkipLevel runs before SaveGameData, so whatever it records is saved together with
            // the 200 coins just spent.
            MrUIManager.Instance.mrResultPanel.SkipLevel();
            MrGameController.Instance.SaveGameData();
            MrUIManager.Instance.mrResultPanel.NextLevelBtnClick();
        }
        else
        {
            // With too few coins, the label shakes sideways by up to 40 units and the shop opens
            // at the same page the add button uses.
            coinTxt.transform.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true).SetEase(Ease.Linear);
            MrUIManager.Instance.mrShopPanel.Display(3);
        }
    }

    /// <summary>
    /// 重玩失败的这一关。
    /// </summary>
    public void RestartBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        MrUIManager.Instance.mrGamePanel.InDisplaySkipPanel();
        MrGameController.isStart = false;
        MrUIManager.Instance.LevelLoadingAnim(() =>
        {
            // Play resumes only from this first callback; the second one rebuilds the level for
            // the current mode.
            MrGameController.isStart = true;
        },
        () =>
        {
            switch (MrGameController.Instance.gameModel)
            {
                case GameModel.grenade:
                    MrGameController.Instance.GrenadeNextLevel();
                    break;
                case GameModel.task:
                    MrGameController.Instance.NextLevel(2);
                    break;
                default:
                    MrGameController.Instance.NextLevel(0);
                    break;
            }
        });
    }

    public void HomeBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        MrGameController.isStart = false;
        MrUIManager.Instance.mrGamePanel.InDisplay();
        MrUIManager.Instance.mrMainPanel.Display();
    }

    public void AddCoinBtnClick()
    {
        MrUIManager.Instance.mrShopPanel.Display(3);
    }
}
