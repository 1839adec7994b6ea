/*
 * Drives the game's main menu screen: it slides the menu in and out with DOTween, opens the
 * normal, grenade and task level lists and the setting, skin and shop panels, and starts play of
 * the current level. It reads and writes the shared save data on MrGameController (stars, coins,
 * unlock flags, reached level) and sets the static gameModel and isStart flags that the game
 * controller uses. Level progress is grouped into chapters of 16 levels, which picks the menu
 * background and decides whether a chapter intro plays before a level loads. After each slide-in
 * it refreshes the locked state of the grenade and task mode buttons.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MrMainPanel : MonoBehaviour
{
    private MrUIManager mrUIMng;
    /// <summary>
    /// Fetches the UI manager singleton on first use and caches it; a null field (including a
    /// destroyed Unity object) makes it fetch again.
    /// </summary>
    public MrUIManager MrUIMng
    {
        get
        {
            if (mrUIMng == null)
            {
                mrUIMng = MrUIManager.Instance;
            }
            return mrUIMng;
        }
    }

    private MrGameController mrGameControl;
    public MrGameController MrGameControl
    {
        get
        {
            if (mrGameControl == null)
            {
                mrGameControl = MrGameController.Instance;
            }
            return mrGameControl;
        }
    }

    /// <summary>
    /// Panel moved on its anchored Y axis: 0 is on screen, 3800 is off screen.
    /// </summary>
    public RectTransform mainRecttrans;

    //---------------普通模式-------------------
    public MrNorListPanel mrNorListPanel;

    public MrSettingPanel mrSettingPanel;
    public MrSkinPanel mrSkinPanel;

    public Button addBtn;
    public Button settingBtn;
    public Button skinBtn;
    public Text coinTxt;


    public Button storyBtn;

    public Button norListBtn;
    public Text starsTxt;
    public Image norImgBg;
    [Header("解锁Sprite")]
    public Sprite unLockSprite;

    public GameObject normalHandObj;
    //--------------手雷模式-------------------
    [Header("-----------------手雷模式-------------------")]
    public MrGrenadeListPanel mrGrenadeListPanel;

    public Button greListBtn;
    public Text grenadeStarsTxt;
    public GameObject grenadeStarObj;
    public GameObject grenadeConditionObj;
    public GameObject grenadeNewObj;

    //---------------任务模式-------------------
    [Header("-----------------任务模式-------------------")]
    public MrTaskListPanel mrTaskListPanel;
    public Button taskListBtn;
    public Text taskStarsTxt;
    public GameObject taskStarObj;
    public GameObject taskConditionObj;
    public GameObject taskNewObj;

    public MrShopPanel mrShopPanel;

    public GameObject[] channelPromos;

    public GameObject stroyMode;

    public GameObject oppoAdObjs1;
    public GameObject oppoAdObjs2;

    public GameObject starRoot;
    public GameObject grayRoot;
    public void OpenStoryMode()
    {
        stroyMode.gameObject.SetActive(true);
        MrAdManager.Instance.ShowBanner();
        MrAdManager.Event("start_Cgame", "", "");
    }
    public void RefreshMainMode()
    {
        starRoot.gameObject.SetActive(true);
        grayRoot.gameObject.SetActive(false);
    }
    /// <summary>
    /// Listeners are added here so they are registered once per object, not again on every enable.
    /// </summary>
    void Awake()
    {
        norListBtn.onClick.AddListener(NormalListBtnClick);
        greListBtn.onClick.AddListener(GrenadeListBtnClick);
        taskListBtn.onClick.AddListener(TaskListBtnClick);
        settingBtn.onClick.AddListener(SettingBtnClick);
        skinBtn.onClick.AddListener(SkinBtnClick);
        RefreshMainMode();
    }

    /// <summary>
    /// Refreshed each time the menu becomes active, so the star and coin counts reflect progress
    /// made during play.
    /// </summary>
    void OnEnable()
    {
        starsTxt.text = MrGameController.mrSave.totalStars.ToString();
        grenadeStarsTxt.text = MrGameController.mrSave.grenadeTotalStars.ToString();
        taskStarsTxt.text = MrGameController.mrSave.taskTotalStars.ToString();
        UpdateCoin();

        // Turns the next level to play into a 1-based chapter number, rounding up at 16 levels per
        // chapter: arriveLevelNum 15 gives 16 and chapter 1, while arriveLevelNum 16 gives 17 and
        // chapter 2. Past the last chapter, the background sprite is left as it was.
        int tempCurrentNum = MrGameController.mrSave.arriveLevelNum + 1;
        int tempArrivedChapterNum = tempCurrentNum % 16 > 0 ? (tempCurrentNum / 16 + 1) : (tempCurrentNum / 16);
        if (tempArrivedChapterNum <= MrGameControl.totalChapterNum)
        {
            norImgBg.sprite = MrGameControl.bgSprites[tempArrivedChapterNum - 1];
        }
    }

    void Start()
    {
        MrUIMng.AdObjActive(addBtn.gameObject);
        MrUIMng.OPPOAdActive(oppoAdObjs1, true);
        MrUIMng.OPPOAdActive(oppoAdObjs2, true);
        UnLockGameModel();
        Debug.Log("-------------" + MrGameController.mrSave.UnLockGrenade);
        normalHandObj.SetActive(true);
    }

    /// <summary>
    /// A value of 0 puts the pointer hand over the normal list button, and any other value puts it
    /// over the story button.
    /// </summary>
    public void ControlHandPos(int onlinedata)
    {
        Debug.Log("[][][][][[][][][]:"+onlinedata);
        if (onlinedata == 0)
        {
            normalHandObj.transform.position = norListBtn.transform.position;
        }
        else
        {
            normalHandObj.transform.position = storyBtn.transform.position;
        }
    }

    /// <summary>
    /// UnLockGameModel runs only once the slide-in animation finishes, so a mode unlocked during
    /// play appears when the menu settles.
    /// </summary>
    public void Display()
    {
        MrUIMng.AdObjActive(addBtn.gameObject);
        gameObject.SetActive(true);
        mainRecttrans.DOAnchorPosY(0, 0.5f).OnComplete(delegate ()
        {
            MrGameControl.ClearAsset();
            UnLockGameModel();
        });
        MrAdManager.Instance.ShowBanner();
        MrAdManager.Event("show_main_page", "", "");
    }

    public void InDisplay()
    {
        Debug.Log("++");
        mainRecttrans.DOAnchorPosY(3800, 0.5f).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Sets normal mode before loading, so the level is loaded for the normal mode.
    /// </summary>
    public void PlayBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        MrGameController.Instance.gameModel = GameModel.normal;
        StartCoroutine(LoadLevelWaite());
    }

    public void NormalListBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        mrNorListPanel.Display();
        MrGameController.Instance.gameModel = GameModel.normal;
        MrAdManager.Event("start_game", "", "");
    }
    public void GrenadeListBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        mrGrenadeListPanel.Display();
        MrGameController.Instance.gameModel = GameModel.grenade;
        MrAdManager.Event("start_Agame", "", "");
    }

    public void TaskListBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        mrTaskListPanel.Display();
        MrGameController.Instance.gameModel = GameModel.task;
        MrAdManager.Event("start_Bgame", "", "");
    }

    public void SettingBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        mrSettingPanel.Display();
    }

    public void SkinBtnClick()
    {
        mrSkinPanel.Display();
    }

    IEnumerator CloseUIPanel()
    {
        yield return new WaitForSeconds(0.5f);
        MrGameController.isStart = true;
    }

    /// <summary>
    /// isStart stays false until the level is ready. Level ids where id % 16 == 1 (1, 17, 33 and so
    /// on) open a chapter. For those, the level loads only after the chapter intro animation
    /// finishes. Other levels load at once behind the menu, and play starts when the menu has slid
    /// off.
    /// </summary>
    IEnumerator LoadLevelWaite()
    {
        MrUIMng.mrGamePanel.Display(DisplayByType.mainStart);
        MrGameController.isStart = false;
        if (MrGameController.currentLevelId % 16 != 1)
        {
            MrGameControl.LoadLevelById(MrGameController.currentLevelId, 0);
        }

        yield return new WaitForSeconds(0.5f);
        mainRecttrans.DOAnchorPosY(3800, 0.5f).OnComplete(delegate ()
        {
            if (MrGameController.currentLevelId % 16 == 1)
            {
                MrUIMng.mrGamePanel.PlayComeChapterAnim(() =>
                {
                    MrGameControl.LoadLevelById(MrGameController.currentLevelId, 0);
                });
            }
            else
            {
                MrGameController.isStart = true;
            }
            gameObject.SetActive(false);

        });
    }

    /// <summary>
    /// The save is given the new total at once. The tween only animates the label from the old
    /// value to the new one over 0.5 seconds. On completion the label is set from the save, so it
    /// shows any later change, and the font is resized.
    /// </summary>
    public void CoinAnim(int addCoinNum)
    {
        int tempCoinNum = MrGameController.mrSave.coinNum;
        int beAddedCoin = tempCoinNum + addCoinNum;
        MrGameController.mrSave.coinNum = beAddedCoin;
        DOTween.To(() => tempCoinNum, x => coinTxt.text = x.ToString(), beAddedCoin, 0.5f).OnComplete(delegate ()
        {
            coinTxt.text = MrGameController.mrSave.coinNum.ToString();
            UpdateCoinTextFont();
        });
    }

    public void UpdateCoin()
    {
        coinTxt.text = MrGameController.mrSave.coinNum.ToString();
        UpdateCoinTextFont();
    }

    /// <summary>
    /// Shrinks the font for longer numbers. More than 7 characters gives 40, 6 or 7 gives 45, and
    /// up to 5 gives 57. For example, "1234567" has 7 characters and gets 45.
    /// </summary>
    private void UpdateCoinTextFont()
    {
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
    }

    public void PlayCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/coin");
        // Needs a ParticleSystem on the first child of the coin label.
        coinTxt.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    public void AddCoinBtnClick()
    {
        mrShopPanel.Display(0);
    }

    /// <summary>
    /// A button's interactable state records whether its mode has already been unlocked in the UI.
    /// The first two checks run before the unlock branches. This means the "new" marker, shown when
    /// a mode first unlocks with zero stars, stays for that call and is hidden on the next call.
    /// </summary>
    public void UnLockGameModel()
    {
        if (greListBtn.interactable && MrGameController.mrSave.UnLockGrenade == 1)
        {
            grenadeNewObj.SetActive(false);
        }
        if (taskListBtn.interactable && MrGameController.mrSave.UnLockTask == 1)
        {
            taskNewObj.SetActive(false);
        }
        if (!greListBtn.interactable && MrGameController.mrSave.UnLockGrenade == 1)
        {
            greListBtn.GetComponent<Image>().sprite = unLockSprite;
            greListBtn.interactable = true;
            grenadeConditionObj.SetActive(false);
            grenadeStarObj.SetActive(true);
            if (MrGameController.mrSave.grenadeTotalStars == 0)
            {
                grenadeNewObj.SetActive(true);
            }
        }
        if (!taskListBtn.interactable && MrGameController.mrSave.UnLockTask == 1)
        {
            taskListBtn.GetComponent<Image>().sprite = unLockSprite;
            taskListBtn.interactable = true;
            taskConditionObj.SetActive(false);
            taskStarObj.SetActive(true);
            if (MrGameController.mrSave.taskTotalStars == 0)
            {
                taskNewObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens a fixed external page through the platform's default URL handler.
    /// </summary>
    public void MoreGame()
    {
        Application.OpenURL("https://app.cdo.oppomobile.com/home/game/simple");
    }
}
