/*
 * Runs the end-of-level result screen for normal, grenade and task mode. Display reads the star
 * count from the game panel and hands it to SaveDataNormalLevel, SaveDataGrenadeLevel or
 * SaveDataTaskLevel. Those methods record stars and coins in MrGameController.mrSave and move the
 * static MrGameController.currentLevelId past the finished level. DisplayStar then reveals the
 * stars and slides the bottom panel in. The buttons either load the already advanced id
 * (NextLevelBtnClick), step it back and reload it (RestartBtnClick, AddBulletSuccess,
 * VideoBtn2ClickTwo), or return to the main panel, with isNormalLevelClear telling them whether
 * the save step advanced at all. Several counters (arriveTimes, restartTimes, lowStarTimes,
 * AllStarSuccessCount) decide when interstitials play and when button layouts change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TJApp = VELMENEX.APP.Api;


public class MrResultPanel : MonoBehaviour
{
    /// <summary>
    /// Filled from MrUIManager.Instance on the first read of MrUIMng and reused afterwards; if
    /// Instance is still null, the lookup is tried again on the next read.
    /// </summary>
    MrUIManager mrUIMng;
    /// <summary>
    /// 获取管理器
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

    /// <summary>
    /// Cached the same way as mrUIMng, from MrGameController.Instance on first read of
    /// MrGameControl.
    /// </summary>
    MrGameController mrGameControl;

    /// <summary>
    /// 获取游戏控制器
    /// </summary>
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
    /// The panel's own rect. Display puts it back at the origin, and CloseBtnClick slides it down
    /// to y -2300 before hiding the object.
    /// </summary>
    public RectTransform recttrans;
    /// <summary>
    /// Indexed directly by the star count, so it needs an entry for each value from 0 to 3.
    /// </summary>
    public Sprite[] commentSprites;
    /// <summary>
    /// DisplayStar enables the first num entries, so there must be at least as many images as the
    /// highest star count.
    /// </summary>
    public Image[] starImgs;
    /// <summary>
    /// Shows the "+N" coins just earned. Whether it is active after the save step decides the top
    /// panel's height and whether the triple button appears.
    /// </summary>
    public Text coinTxt;
    public Text coinTxtTitle;
    public Button addBtn;
    /// <summary>
    /// Parked at y -2200 by Display and slid to y -330 by DisplayStar or DisplayTask.
    /// </summary>
    public RectTransform bottomPanel;
    public RectTransform topPanel;
    public Button videoBtn;
    public Button videoBtn2;
    public Image title;
    /// <summary>
    /// Trades places with nativeAD between y 330 and y 130, depending on AllStarSuccessCount.
    /// </summary>
    public RectTransform nextBtnRect;

    public RectTransform nativeAD;
    public RectTransform btnsRect;
    public Button tripleAdBtn;

    /// <summary>
    /// Coins granted by the last save step. TripleBtnClick adds twice this amount, so the player
    /// ends up with three times the award.
    /// </summary>
    private int getCoinNum;//获取金币的数量
    /// <summary>
    /// Cleared on every Display and set once the triple reward is paid, so the reward can be
    /// claimed only once per result.
    /// </summary>
    private bool isGetAdCoin;//是否点击3倍领金币

    /// <summary>
    /// True when the save step found no further level and left currentLevelId unchanged. In that
    /// case NextLevelBtnClick closes the panel, and the retry paths skip their one-step rollback.
    /// </summary>
    [HideInInspector]
    public bool isNormalLevelClear;//普通关是否通关
    [Header("---------------------任务模式-----------------------")]

    public Button closeBtn;
    public Button restartBtn;
    public Text taskTxt;
    /// <summary>
    /// Counts finished task sub-levels in the current run, from 0 to 4. It is static, so the count
    /// carries over between panel openings, and it is reset to 0 when the fifth sub-level ends.
    /// </summary>
    public static int taskLevelIndex = 0;
    [Header("模式解锁提示")]
    public GameObject tipObj;
    public Image grenadeImg;
    public Image taskImg;
    public Text modelTipTxt;
 
    /// <summary>
    /// Counts results shown by Display and SkipLevel; every third one triggers an interstitial.
    /// </summary>
    private int arriveTimes = 0;
    /// <summary>
    /// Counts restarts; every second one triggers an interstitial.
    /// </summary>
    public static int restartTimes = 0;
    /// <summary>
    /// Star count of the result being shown, from 0 to 3. SkipLevel forces it to 0.
    /// </summary>
    private int starNum = 0;

    /// <summary>
    /// Set by the two bullet-reward paths and cleared by the level-load callback in
    /// VideoBtnToLoadLevel after it adds one bullet.
    /// </summary>
    private bool isVideoAddBullet = false;

    private void Awake()
    {
        // Both bullet buttons are wired in code rather than in the inspector: the ad button goes
        // to VideoBtnClickTwo and the coin button to VideoBtn2ClickTwo.
        videoBtn.onClick.AddListener(VideoBtnClickTwo);
        videoBtn2.onClick.AddListener(VideoBtn2ClickTwo);
    }

    void Start()
    {
        // For the three listed channel names, the first promo object is always shown and the ad
        // check is skipped. For any other channel, it is shown only when TJCfg.adOpen is false.
        if (TJApp.channel == "4399" || TJApp.channel == "oppo" || TJApp.channel == "vivo")
        {
            channelPromos[0].SetActive(true);
            return;
        }
        if (!TJCfg.adOpen)
        {
            channelPromos[0].SetActive(true);
        }
    }
    private void OnEnable()
    {
        // The next button and the native ad swap places on some clears, so their default positions
        // are reset every time the panel opens, and the next button a three-star result hid is shown.
        nextBtnRect.anchoredPosition = new Vector2(0, 330);
        nextBtnRect.gameObject.SetActive(true);
        nativeAD.anchoredPosition = new Vector2(0, 130);
        // Opening the result screen hides the game panel's skip panel and refreshes the coin total
        // shown in the title.
        MrUIMng.mrGamePanel.InDisplaySkipPanel();
        UpdateCoin();
        MrUIMng.AdObjActive(addBtn.gameObject);
    }

    /// <summary>
    /// 视频按钮激活
    /// </summary>
    private void VideoBtnActive()
    {
        // Both are hidden first, so a three-star result leaves them off and a low-star result
        // shows them only on the counted turns.
        nextBtn2.SetActive(false);
        adBtn2.SetActive(false);
        Debug.Log("屏蔽系统状态：" + TJCfg.adOpen.ToString());
        // Below three stars the next and ad buttons come back on every third such result, counted
        // by lowStarTimes: 3, 6, 9 and so on.
        if (starNum < 3)
        {
            // lowStarTimes grows only on results below three stars and is never reset in this
            // class.
            lowStarTimes++;
            nextBtn2.SetActive(lowStarTimes % 3 == 0);
            adBtn2.SetActive(lowStarTimes % 3 == 0);
            MrUIMng.AdObjActive(videoBtn.gameObject);
            // The 200-coin bullet button is always shown below three stars, while the ad version
            // is passed to AdObjActive to decide.
            videoBtn2.gameObject.SetActive(true);
        }
        else
        {
            videoBtn.gameObject.SetActive(false);
            videoBtn2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 看视频添加子弹成功
    /// </summary>
    public void AddBulletSuccess()
    {
        Debug.Log("双倍签到奖励");
        // The flag tells the load callback in VideoBtnToLoadLevel to give the reloaded level one
        // extra bullet.
        isVideoAddBullet = true;
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // The save step has already moved currentLevelId to the next level, so stepping back by
        // one retries the same one. For example, clearing level 5 leaves the id at 6, and this
        // sets it back to 5. When no advance happened, the id is left as it is.
        if (!isNormalLevelClear)
        {
            MrGameController.currentLevelId--;
        }
        // isStart stays false until the loading animation's first callback sets it back to true.
        MrGameController.isStart = false;
        InDisplay();
        MrUIMng.mrGamePanel.Display(DisplayByType.None);
        VideoBtnToLoadLevel();
        videoBtn.gameObject.SetActive(false);
        // The bullet buttons are hidden so the reward cannot be bought again for this result.
        videoBtn2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 视频按钮点击第二次
    /// </summary>
    public void VideoBtnClickTwo()
    {
        // Builds the rewarded-ad request: the reward event runs AddBulletSuccess, and the no-ad
        // event only shows a toast, so nothing changes without a finished ad.
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () => {
            AddBulletSuccess();
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () => {
            TJApp.ShowToast("暂无广告，请稍后尝试");
        });
        TJAds.ShowReward(param);
        MrAdManager.Event("ad_bullet", "", "");
    }
    /// <summary>
    /// 200金币按钮点击
    /// </summary>
    public void VideoBtn2ClickTwo()
    {
        // Costs 200 coins and then runs the same retry flow as AddBulletSuccess. The lower coin
        // total is shown right away.
        if (MrGameController.mrSave.coinNum >= 200)
        {
            MrGameController.mrSave.coinNum -= 200;
            UpdateCoin();
            isVideoAddBullet = true;
            MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
            if (!isNormalLevelClear)
            {
                MrGameController.currentLevelId--;
            }
            MrGameController.isStart = false;
            InDisplay();
            MrUIMng.mrGamePanel.Display(DisplayByType.None);
            VideoBtnToLoadLevel();
            videoBtn2.gameObject.SetActive(false);
            videoBtn.gameObject.SetActive(false);
            
        }
        else
        {
            // With fewer than 200 coins, the coin title shakes for 0.5 s and the shop opens on
            // page 4 instead.
            coinTxtTitle.transform.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true, true).SetEase(Ease.Linear);
            MrUIMng.mrShopPanel.Display(4);
        }
    }

    /// <summary>
    /// 视频添加子弹按钮点击加载新关卡
    /// </summary>
    void VideoBtnToLoadLevel()
    {
        // Reloads the retried level for the current mode. The second lambda stores the id in the
        // save and loads the level, and the first sets isStart back to true.
        switch (MrGameControl.gameModel)
        {
            case GameModel.normal:
                MrUIMng.LevelLoadingAnim(() =>
                {
                    MrGameController.isStart = true;
                },
                () =>
                {
                    // Saving the rolled-back id makes the retried level the one the save resumes
                    // at.
                    MrGameController.mrSave.currentLevelId = MrGameController.currentLevelId;
                    MrGameControl.LoadLevelById(MrGameController.currentLevelId, 0);

                        // The flag is consumed here, so only the load after a bullet reward adds
                        // the extra bullet. The per-level arrays are indexed by id minus one; for
                        // example, level 5 reads entry 4, and one is added to both the total and
                        // the gold count.
                        if (isVideoAddBullet)
                        {
                            isVideoAddBullet = false;
                            Debug.Log("看广告子弹数量加一");
                            MrUIMng.mrGamePanel.UpdateBulletInfo(MrGameControl.totalBulletNum[MrGameController.currentLevelId - 1] + 1,
                                    MrGameControl.goldBulletNum[MrGameController.currentLevelId - 1] + 1);
                        }
                 });
                break;
            case GameModel.grenade:
                MrUIMng.LevelLoadingAnim(() =>
                {
                    MrGameController.isStart = true;
                },
                () =>
                {
                    // Same as normal mode, but it saves to greCurrentLevelId and loads through the
                    // grenade loader.
                    MrGameController.mrSave.greCurrentLevelId = MrGameController.currentLevelId;
                    MrGameControl.LoadGrenadeLevelById(MrGameController.currentLevelId);
                        if (isVideoAddBullet)
                        {
                            isVideoAddBullet = false;
                            Debug.Log("看广告子弹数量加一");
                            MrUIMng.mrGamePanel.UpdateGrenadeInfo(MrGameControl.totalBulletNum[MrGameController.currentLevelId - 1] + 1,
                                    MrGameControl.goldBulletNum[MrGameController.currentLevelId - 1] + 1);
                        }
                });
                break;
            // Task mode loads nothing here.
            case GameModel.task:
                break;
        }
    }

    private void OnDisable()
    {
        // Refreshes the level list of the mode just played, so it shows the stars saved while this
        // panel was open.
        switch (MrGameControl.gameModel)
        {
            case GameModel.normal:
                MrUIMng.mrMainPanel.mrNorListPanel.UpdateItems();
                break;
            case GameModel.grenade:
                MrUIMng.mrMainPanel.mrGrenadeListPanel.UpdateItems();
                break;
            case GameModel.task:
                break;
        }
    }
    /// <summary>
    /// 显示
    /// </summary>
    public void Display()
    {
        // Clears per-result flags and layout. The bottom panel is moved off screen so DisplayStar
        // can slide it in, and the native ad stays hidden until NextBtnActive or the task path
        // shows it.
        isGetAdCoin = false;
        recttrans.anchoredPosition = Vector2.zero;
        isVideoAddBullet = false;
        bottomPanel.anchoredPosition = new Vector2(0, -2200);
        nativeAD.gameObject.SetActive(false);
        switch (MrGameControl.gameModel)
        {
            case GameModel.normal:
                // The star count comes from the game panel and indexes commentSprites directly.
                starNum = MrUIMng.mrGamePanel.resultStarNum;
                VideoBtnActive();
                title.sprite = commentSprites[starNum];
                // The save step sets coinTxt's active state, and the check below reads it, so the
                // save must come first.
                SaveDataNormalLevel();
                taskTxt.gameObject.SetActive(false);
                // The panel is made active before the activeInHierarchy check, because that check
                // would read false for any child of an inactive panel.
                gameObject.SetActive(true);
                topPanel.gameObject.SetActive(true);
                
                // With no coins earned, the top panel sits lower (y 330) and the triple button is
                // hidden, since there is nothing to triple.
                if (coinTxt.gameObject.activeInHierarchy==false)
                {
                    topPanel.anchoredPosition = new Vector2(0, 330);
                    tripleAdBtn.gameObject.SetActive(false);
                    Debug.Log("不显示");
                }
                else
                {
                    topPanel.anchoredPosition = new Vector2(0, 473.2f);
                    // On three stars, the next button is hidden and NextBtnActive shows it again
                    // after 2.5 s.
                    if (starNum == 3)
                    {
                        Debug.Log("--------" + starNum);
                        nextBtnRect.gameObject.SetActive(false);
                        StartCoroutine(NextBtnActive());
                        
                    }
                    tripleAdBtn.gameObject.SetActive(true);
                    Debug.Log("显示");
                }

                StartCoroutine(DisplayStar(starNum));                 
                break;
            case GameModel.grenade:
                // Same steps as normal mode, using the grenade save, except the next button is not
                // hidden while NextBtnActive waits.
                starNum = MrUIMng.mrGamePanel.resultStarNum;
                VideoBtnActive();
                title.sprite = commentSprites[starNum];
                SaveDataGrenadeLevel();
                taskTxt.gameObject.SetActive(false);
                gameObject.SetActive(true);
                topPanel.gameObject.SetActive(true);
                if (coinTxt.gameObject.activeInHierarchy == false)
                {
                    topPanel.anchoredPosition = new Vector2(0, 330);
                    tripleAdBtn.gameObject.SetActive(false);
                    Debug.Log("不显示");
                }
                else
                {
                    topPanel.anchoredPosition = new Vector2(0, 473.2f);
                    if (starNum == 3)
                    {
                        Debug.Log("--------" + starNum);
                        StartCoroutine(NextBtnActive());                        
                    }
                    tripleAdBtn.gameObject.SetActive(true);
                    Debug.Log("显示");
                }
                    StartCoroutine(DisplayStar(starNum));
                break;
            case GameModel.task:
                // In task mode the panel is shown first and SaveDataTaskLevel handles all of the
                // layout.
                gameObject.SetActive(true);
                SaveDataTaskLevel();
                break;
        }
        // Runs after every mode's own setup, so AdObjActive has the final say on the triple
        // button.
        MrUIMng.AdObjActive(tripleAdBtn.gameObject);
        //手雷关解锁
        if (MrGameControl.GetTotalStars()>=50)
        {
            // The save flag makes the unlock panel appear only the first time the total reaches
            // 50. Reaching 100 works the same way for task mode.
            if (MrGameController.mrSave.UnLockGrenade != 1)
            {
                MrGameController.mrSave.UnLockGrenade = 1;
                MrUIMng.mrUnLockPanel.UnLockGrenadeModel();
            }
        }
        //任务模式解锁
        if (MrGameControl.GetTotalStars()>=100)
        {
            if (MrGameController.mrSave.UnLockTask != 1)
            {
                MrGameController.mrSave.UnLockTask = 1;
                MrUIMng.mrUnLockPanel.UnLockTaskModel();
            }
        }

        // Stores the unlock flags along with the rest of the save data.
        MrGameControl.SaveGameData();
        //模式解锁提示
        int totalStars = MrGameControl.GetTotalStars();
        // Shows progress toward the next unlock. For example, 37 total stars shows the grenade
        // goal "(37/50)", 72 shows the task goal "(72/100)", and 100 or more hides the tip.
        if (totalStars<100)
        {
            tipObj.SetActive(true);
            if (totalStars<50)
            {
                grenadeImg.enabled = true;
                taskImg.enabled = false;
                modelTipTxt.text ="<size=30>解锁手雷模式</size>\n("+ totalStars + "/50)";
            }
            else
            {
                grenadeImg.enabled = false;
                taskImg.enabled = true;
                modelTipTxt.text = "<size=30>解锁任务模式</size>\n(" + totalStars + "/100)";
            }

        }
        else
        {
            if (tipObj.activeInHierarchy)
            {
                tipObj.SetActive(false);
            }
        }

        MrAdManager.Instance.EnableCommentPanel();

        // arriveTimes is shared with SkipLevel, so the interstitial plays on the 3rd, 6th, 9th and
        // later results counted by either method.
        arriveTimes++;
        if (arriveTimes >= 3)
        {
            arriveTimes = 0;
            MrAdManager.Instance.ShowInsert();
        }
        MrAdManager.Event("star", starNum.ToString(), "");
    }

    public GameObject[] channelPromos;
    public GameObject nextBtn2;
    public GameObject adBtn2;
    private int lowStarTimes = 0;
    public int AllStarSuccessCount = 0;//全3星闯关完成
    /// <summary>
    /// Waits 2.5 s and then counts the three-star result. Every fourth one (counts 4, 8 and so on)
    /// moves the next button down to y 130 and the native ad up to y 330; all other counts use the
    /// reverse.
    /// </summary>
    IEnumerator NextBtnActive()
    {
        yield return new WaitForSeconds(2.5f);
        Debug.Log("--------" + nextBtnRect.gameObject.activeInHierarchy.ToString());
        AllStarSuccessCount++;
        if (AllStarSuccessCount%4==0)
        {
            nextBtnRect.anchoredPosition = new Vector2(0, 130);
            nativeAD.anchoredPosition = new Vector2(0, 330);
        }
        else
        {
            nextBtnRect.anchoredPosition = new Vector2(0, 330);
            nativeAD.anchoredPosition = new Vector2(0, 130);
        }
            nextBtnRect.gameObject.SetActive(true);            
    
        // For normal and grenade mode, the native ad appears only here, after Display hid it.
        nativeAD.gameObject.SetActive(true);
    }

    /// <summary>
    /// 保存任务关卡数据
    /// </summary>
    void SaveDataTaskLevel()
    {
        // Task results show no coin label or triple button, and the native ad is shown at once.
        coinTxt.gameObject.SetActive(false);
        tripleAdBtn.gameObject.SetActive(false);
        nativeAD.gameObject.SetActive(true);
        // Uses AllStarSuccessCount's current value without adding to it, so the layout follows the
        // last normal or grenade three-star count.
        if (AllStarSuccessCount % 4 == 0)
        {
            nextBtnRect.anchoredPosition = new Vector2(0, 130);
            nativeAD.anchoredPosition = new Vector2(0, 330);
        }
        else
        {
            nextBtnRect.anchoredPosition = new Vector2(0, 330);
            nativeAD.anchoredPosition = new Vector2(0, 130);
        }
        // taskLevelIndex values 0 to 3 mean the run is not finished. For example, after the second
        // sub-level the text reads "2/5".
        if (taskLevelIndex < 4)
        {
            taskLevelIndex++;
            videoBtn.gameObject.SetActive(false);
            videoBtn2.gameObject.SetActive(false);
            closeBtn.gameObject.SetActive(false);
            restartBtn.gameObject.SetActive(false);
            topPanel.gameObject.SetActive(false);
            taskTxt.gameObject.SetActive(true);
            taskTxt.text = taskLevelIndex.ToString() + "/5";
            if (MrGameController.currentLevelId<MrGameControl.LevelObjs.Length)
            {
                isNormalLevelClear = false;
                MrGameController.currentLevelId++;
                //加载下一关的时候需要过滤掉下面关卡不能玩但是关卡链上有的关卡
                if (MrGameController.currentLevelId % 16 == 1)
                {
                    MrGameController.currentLevelId++;
                }
            }
            else
            {
                isNormalLevelClear = true;
            }
            StartCoroutine(DisplayTask());
        }
        else
        {
            // Fifth sub-level: the counter is reset, so NextLevelBtnClick and later results start
            // a new run.
            taskLevelIndex = 0;
            starNum = MrUIMng.mrGamePanel.resultStarNum;
            title.sprite = commentSprites[starNum];
            closeBtn.gameObject.SetActive(true);
            restartBtn.gameObject.SetActive(true);
            topPanel.gameObject.SetActive(true);
            taskTxt.gameObject.SetActive(false);
            topPanel.anchoredPosition = new Vector2(0, 330);
            int currentLevel = MrGameController.currentLevelId;
            // The chapter is the level id divided by 16, rounded up: 37 gives 3 and 32 gives 2.
            // The task slot is then (id - chapter) / 5 with integer division, so 37 gives (37 - 3)
            // / 5 = 6.
            int chapter = currentLevel % 16 > 0 ? currentLevel / 16 + 1 : currentLevel / 16;
            int taskLevel = (currentLevel - chapter) / 5;
            // Task chapters hold three slots, rounded up. Slot 6 falls in task chapter 2.
            int taskChapter = taskLevel % 3 > 0 ? taskLevel / 3 + 1 : taskLevel / 3;
            if (taskChapter <= MrGameControl.taskChapterNum)
            {
                // This local variable hides the static counter. For slot 6 in task chapter 2 it is
                // 6 - 3 - 1 = 2, the third entry of that chapter.
                int taskLevelIndex = taskLevel - (taskChapter - 1) * 3 - 1;
                Debug.Log("章节：" + taskChapter + "关卡：" + currentLevel + "任务关卡：" + taskLevel+"任务索引ID："+taskLevelIndex);
                // A stored 0 or -1 is treated as no result yet, -10 records a finish with zero
                // stars, and a positive value is the best star count so far.
                int levelData = MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex];
                if (levelData == 0 || levelData == -1)
                {
                    // On the first record, the full star count is added to the total, and the
                    // reached-level count rises, capped at taskTotalLevelNum.
                    MrGameController.mrSave.taskTotalStars += starNum;
                    if (MrGameController.mrSave.taskArriveLevelNum < MrGameController.mrSave.taskTotalLevelNum)
                        MrGameController.mrSave.taskArriveLevelNum++;
                    if (starNum == 0)
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex] = -10;
                    }
                    else
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex] = starNum;
                    }
                    Debug.Log("手雷章节：" + taskChapter + "宿营：" + MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex] + "星星数：" + starNum);
                    // Opens the next slot by writing 0: the next entry in the same three-slot
                    // chapter, or the first entry of the next task chapter after the last one.
                    if (taskLevelIndex + 1 < 3)
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex + 1] = 0;
                    }
                    else if (taskChapter + 1 <= MrGameControl.taskChapterNum)
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter + 1][0] = 0;
                    }
                    if (starNum <= 0)
                    {
                        coinTxt.gameObject.SetActive(false);
                    }
                }
                else if (starNum > levelData)
                {
                    int addStar;
                    if (levelData == -10)
                    {
                        addStar = starNum;
                    }
                    else
                    {
                        addStar = starNum - levelData;
                    }
                    MrGameController.mrSave.taskTotalStars += addStar;
                    if (starNum == 0)
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex] = -10;
                    }
                    else
                    {
                        MrGameController.mrSave.taskLevelData[taskChapter][taskLevelIndex] = starNum;
                    }
                }
                else
                {
                    // A result that is not better changes nothing, and the coin label is hidden.
                    coinTxt.gameObject.SetActive(false);
                }

                
                MrAdManager.LevelFinish("BLevel" + MrGameController.currentLevelId);
                Debug.Log(MrGameController.currentLevelId);
                // Advances to the first sub-level of the next run, again skipping ids with
                // remainder 1 after division by 16, and stores the next task slot as
                // taskCurrentLevelId.
                if (MrGameController.currentLevelId < MrGameControl.LevelObjs.Length)
                {
                    isNormalLevelClear = false;
                    MrGameController.currentLevelId++;
                    taskLevel++;
                    //加载下一关的时候需要过滤掉下面关卡不能玩但是关卡链上有的关卡
                    if (MrGameController.currentLevelId % 16 == 1)
                    {
                        MrGameController.currentLevelId++;
                    }
                    MrGameController.mrSave.taskCurrentLevelId = taskLevel;
                }
                else
                {
                    isNormalLevelClear = true;
                }

                MrGameControl.SaveGameData();

                //加载数据
                MrUIMng.mrMainPanel.mrTaskListPanel.UpdateItems();
            }
            else
            {
                Debug.Log("没有更多章节");
            }

            // Unlike sub-levels, which use DisplayTask, the final result shows its stars.
            StartCoroutine(DisplayStar(starNum));
        }
    }
    //跳过关卡
    public void SkipLevel()
    {
        // Records the level as finished with zero stars through the normal save path. That path
        // writes -10 on a first record, gives no coins and advances the id. Task mode records
        // nothing.
        starNum = 0;
        switch (MrGameControl.gameModel)
        {
            case GameModel.normal:
                SaveDataNormalLevel();
                break;
            case GameModel.grenade:
                SaveDataGrenadeLevel();
                break;
            case GameModel.task:
                break;
        }

        // A skip also counts toward the every-third-result interstitial.
        MrAdManager.Instance.EnableCommentPanel();

        arriveTimes++;
        if (arriveTimes >= 3)
        {
            arriveTimes = 0;
            MrAdManager.Instance.ShowInsert();
        }
    }

    /// <summary>
    /// 非显示
    /// </summary>
    public void InDisplay()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 下一关按钮点击
    /// </summary>
    public void NextLevelBtnClick()
    {
        // When the last level has been played, the next button behaves like the close button.
        if (isNormalLevelClear)
        {
            CloseBtnClick();
            return;
        }
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        Debug.Log("下一关");       
        MrGameController.isStart = false;
        InDisplay();
        // The panel is hidden and the game panel is shown before the next level loads.
        MrUIMng.mrGamePanel.Display(DisplayByType.resultNext);
        //加载新关卡
        switch (MrGameControl.gameModel)
        {
            case GameModel.normal:
                // The id is already advanced. Any id up to totalChapterNum × 16 is playable.
                if (MrGameController.currentLevelId <= MrGameControl.totalChapterNum * 16)
                {
                    Debug.Log("----------------------Next" + MrGameController.currentLevelId + "比例：" + MrGameController.currentLevelId % 16);
                    // An id with remainder 1 after division by 16 starts a chapter, for example
                    // 17. It gets the chapter intro animation instead of the loading animation,
                    // and only the other ids set isStart here.
                    if (MrGameController.currentLevelId % 16 != 1)
                    {
                        MrUIMng.LevelLoadingAnim(() =>
                        {
                            MrGameController.isStart = true;
                        },
                        () =>
                        {
                            MrGameControl.NextLevel(0);
                        });
                    }
                    else
                    {
                        MrUIMng.mrGamePanel.PlayComeChapterAnim(() =>
                        {
                            MrGameControl.NextLevel(0);
                        });
                    }
                }
                else
                {
                    Debug.Log("没有此关卡");
                }
                break;
            case GameModel.grenade:
                if (MrGameController.currentLevelId <= MrGameControl.grenadeChapterNum * 12)
                {
                    // Grenade chapters hold 12 levels, so ids such as 13 and 25 play the chapter
                    // animation.
                    if (MrGameController.currentLevelId % 12 != 1)
                    {
                        MrUIMng.LevelLoadingAnim(() =>
                        {
                            MrGameController.isStart = true;
                        },
                        () =>
                        {
                            MrGameControl.GrenadeNextLevel();
                        });
                    }
                    else
                    {
                        MrUIMng.mrGamePanel.PlayComeChapterAnim(() =>
                        {
                            MrGameControl.GrenadeNextLevel();
                        });
                    }
                }
                else
                {
                    Debug.Log("没有此关卡");
                }
                break;
            case GameModel.task:
                if (MrGameController.currentLevelId <= MrGameControl.totalChapterNum * 16)
                { 
                    // Mid-run sub-levels load with NextLevel(2). Once the fifth is done and
                    // taskLevelIndex is back to 0, the load uses NextLevel(1).
                    if (taskLevelIndex != 0)
                    { 
                        MrUIMng.LevelLoadingAnim(() =>
                        {
                            MrGameController.isStart = true;
                        },
                        () =>
                        {
                            MrGameControl.NextLevel(2);
                        });
                    }
                    else
                    {
                        MrUIMng.LevelLoadingAnim(() =>
                        {
                            MrGameController.isStart = true;
                        },
                        () =>
                        {
                            MrGameControl.NextLevel(1);
                        });
                    }
                        
                }
                break;
        }
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    public void CloseBtnClick()
    {

        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // The main panel appears at once, and this panel slides down for 0.5 s before it hides.
        // The game panel is hidden right away.
        MrUIMng.mrMainPanel.Display();
        recttrans.DOAnchorPosY(-2300, 0.5f).OnComplete(() => {
            InDisplay();
        });
        MrUIMng.mrGamePanel.InDisplay();
    }

    /// <summary>
    /// 3倍领取按钮点击
    /// </summary>
    public void TripleBtnClick()
    {
        // Pays out only after the rewarded ad finishes. For example, three stars award 30 coins,
        // this adds 60 more for a total of 90, and the flag blocks a second claim.
        if (isGetAdCoin==false)
        {
            MrAdManager.Instance.ShowIncent(() =>
            {
                isGetAdCoin = true;
                MrGameController.mrSave.coinNum += getCoinNum*2;
                UpdateCoin();
                MrAdManager.Event("threetimes_gameclear", "", "");
            });
        }
        else
        {
            MrAdManager.Instance.ShowTips("你已领取");
        }
    }

    /// <summary>
    /// Waits 0.4 s and then lets the game controller clear its assets.
    /// </summary>
    IEnumerator ClearAsset()
    {
        yield return new WaitForSeconds(0.4f);
        MrGameControl.ClearAsset();
    }

    /// <summary>
    /// 重新开始按钮点击
    /// </summary>
    public void RestartBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // Rolls back the advance made by the save step, as in AddBulletSuccess, so the reload
        // plays the same level.
        if (!isNormalLevelClear)
        {
            MrGameController.currentLevelId--;
        }
        MrGameController.isStart = false;
        InDisplay();
        MrUIMng.mrGamePanel.Display(DisplayByType.None);
        MrUIMng.LevelLoadingAnim(() =>
        {
            MrGameController.isStart = true;
        },
        () =>
        {
            switch (MrGameControl.gameModel)
            {           
                case GameModel.normal:
                    MrGameController.mrSave.currentLevelId = MrGameController.currentLevelId;
                    MrGameControl.LoadLevelById(MrGameController.currentLevelId, 0);
                    break;
                case GameModel.grenade:
                    MrGameController.mrSave.greCurrentLevelId = MrGameController.currentLevelId;
                    MrGameControl.LoadGrenadeLevelById(MrGameController.currentLevelId);
                    break;
                case GameModel.task:
                    // A task run is restarted from its first sub-level. With no skipped ids, a run
                    // of 33 to 37 ends at 38; the step above gives 37, and taking away 4 more
                    // gives 33.
                    MrGameController.currentLevelId -= 4;
                    MrGameControl.LoadLevelById(MrGameController.currentLevelId, 1);
                    break;
                default:
                    break;
            }
        });
        MrAdManager.Event("restart_game", "", "");
        // Every second restart, counted across the whole game because the counter is static, plays
        // an interstitial and resets the counter.
        restartTimes++;
        if (restartTimes >= 2)
        {
            restartTimes = 0;
            MrAdManager.Instance.ShowInsert();
        }
    }

    /// <summary>
    /// 显示星星
    /// </summary>
    /// <param name="num">星星数量</param>
    /// <returns></returns>
    IEnumerator DisplayStar(int num)
    {
        // All stars are hidden first, then one is revealed every 0.4 s. A zero-star result still
        // waits 0.4 s, so the bottom panel never slides in at once.
        for (int i = 0; i < starImgs.Length; i++)
        {
            starImgs[i].enabled = false;
        }
        for (int i = 0; i < num; i++)
        {
            starImgs[i].enabled = true;
            yield return new WaitForSeconds(0.4f);
        }
        if (num ==0)
        {
            yield return new WaitForSeconds(0.4f);
        }
        // The bottom panel slides from its parked y -2200 to y -330 over 0.3 s.
        bottomPanel.DOAnchorPosY(-330, 0.3f);
        // The tip panel appears only in normal mode, on results below three stars, and only while
        // the already advanced level id is below 30.
        if (MrGameControl.gameModel == GameModel.normal&& MrGameController.currentLevelId < 30 && num < 3)
        {
            ShowTipPanel(num);
        }
    }

    /// <summary>
    /// 任务模式显示
    /// </summary>
    /// <returns></returns>
    IEnumerator DisplayTask()
    {
        // Task sub-levels skip the stars and only slide the bottom panel in after 0.4 s.
        yield return new WaitForSeconds(0.4f);
        bottomPanel.DOAnchorPosY(-330, 0.3f);
    }


    /// <summary>
    /// 获得的金币数量
    /// </summary>
    /// <param name="starNum"></param>
    /// <returns></returns>
    public int GetCoin(int starNum)
    {
        int coinNum = 0;
        switch (starNum)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }
        return coinNum;
    }
    /// <summary>
    /// 金币动画
    /// </summary>
    /// <param name="addCoinNum"></param>
    public void CoinAnim(int addCoinNum)
    {
        // The new total is written to the save right away. Only the label counts up over 0.5 s;
        // for example, 120 plus 30 counts from 120 to 150, then the label is set to the saved
        // value and resized.
        int temp = MrGameController.mrSave.coinNum;
        int to = temp + addCoinNum;
        MrGameController.mrSave.coinNum = to;
        DOTween.To(()=> { return temp; }, x => { coinTxtTitle.text = x.ToString(); }, to, 0.5f).OnComplete(()=> {
            coinTxtTitle.text = MrGameController.mrSave.coinNum.ToString();
            UpdateCoinTextFont();
        });
    }

    /// <summary>
    /// 更新金币数量
    /// </summary>
    public void UpdateCoin()
    {
        // Rewrites the title from the saved coin total and then resizes the text.
        coinTxtTitle.text = MrGameController.mrSave.coinNum.ToString();
        UpdateCoinTextFont();
    }

    /// <summary>
    /// 播放金币特效
    /// </summary>
    public void PlayCoinEffect()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/coin");
        // The first child of coinTxtTitle must carry a ParticleSystem.
        coinTxtTitle.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// 增加金币点击
    /// </summary>
    public void AddCoinBtnClick()
    {
        // Opens the shop on page 4, the same page the 200-coin button opens when coins run short.
        MrUIMng.mrShopPanel.Display(4);
    }


    /// <summary>
    /// 更新金币字体大小
    /// </summary>
    void UpdateCoinTextFont()
    {
        // A title longer than five characters, such as 100000, gets size 45. Otherwise the middle
        // branch may size coinTxt instead, and the title gets 57 when that branch does not apply.
        if (coinTxtTitle.text.Length>5)
        {
            coinTxtTitle.fontSize = 45;
        }
        else if (coinTxt.text.Length>7)
        {
            coinTxt.fontSize = 40;
        }
        else
        {
            coinTxtTitle.fontSize = 57;
        }
    }

    /// <summary>
    /// 保存普通关卡数据
    /// </summary>
    void SaveDataNormalLevel()
    {
        Debug.Log("当前关卡：" + MrGameController.currentLevelId);
        int currentLevel = MrGameController.currentLevelId;
        // The chapter is the id divided by 16, rounded up, and the index is the position inside
        // it. For example, level 20 is chapter 2, index 3, and level 32 is chapter 2, index 15.
        // Save rows are indexed by chapter from 1.
        int chapter = currentLevel % 16 > 0 ? currentLevel / 16 + 1 : currentLevel / 16;
        if (chapter <= MrGameControl.totalChapterNum)
        {
            int levelIndex = currentLevel - (chapter - 1) * 16 - 1;
            int levelData = MrGameController.mrSave.normalLevelData[chapter][levelIndex];

            Debug.Log("数据：" + levelData + "关卡：" + currentLevel + "星星：" + starNum);

            // A stored 0 or -1 means a first record. It adds all stars, raises the reached-level
            // count up to totalLevelNum, and stores the stars, or -10 for zero stars.
            if (levelData == 0 || levelData == -1)
            {
                MrGameController.mrSave.totalStars += starNum;
                if (MrGameController.mrSave.arriveLevelNum < MrGameController.mrSave.totalLevelNum)
                    MrGameController.mrSave.arriveLevelNum++;
                if (starNum == 0)
                {
                    MrGameController.mrSave.normalLevelData[chapter][levelIndex] = -10;
                }
                else
                {
                    MrGameController.mrSave.normalLevelData[chapter][levelIndex] = starNum;
                }
                Debug.Log("章节：" + chapter + "宿营：" + MrGameController.mrSave.normalLevelData[chapter][levelIndex] + "星星数：" + starNum);
                // Opens the next level by writing 0. After index 15, the last level of a chapter,
                // it opens the first level of the next chapter if one exists.
                if (levelIndex + 1 < 16)
                {
                    MrGameController.mrSave.normalLevelData[chapter][levelIndex + 1] = 0;
                }
                else if (chapter + 1 <= MrGameControl.totalChapterNum)
                {
                    MrGameController.mrSave.normalLevelData[chapter + 1][0] = 0;
                }
                // The first record pays 10 coins per star. For example, 2 stars pay 20 and the
                // label shows "+20"; zero stars hide the label.
                if (starNum>0)
                {
                    getCoinNum = starNum * 10;
                    MrGameController.mrSave.coinNum += starNum*10;
                    Debug.Log("获取金币：" + MrGameController.mrSave.coinNum);
                    coinTxt.gameObject.SetActive(true);
                    coinTxt.text = "+" + (starNum * 10);
                }
                else
                {
                    coinTxt.gameObject.SetActive(false);
                }
                
            }
            else if (starNum > levelData && starNum > 0)
            {
                int addStar;
                if (levelData == -10)
                {
                    addStar = starNum;
                }
                else
                {
                    addStar = starNum - levelData;
                }
                MrGameController.mrSave.totalStars += addStar;
                if (starNum == 0)
                {
                    MrGameController.mrSave.normalLevelData[chapter][levelIndex] = -10;
                }
                else
                {
                    MrGameController.mrSave.normalLevelData[chapter][levelIndex] = starNum;
                }
                getCoinNum = addStar * 10;
                MrGameController.mrSave.coinNum += addStar * 10;
                Debug.Log("获取金币：" + MrGameController.mrSave.coinNum);
                coinTxt.gameObject.SetActive(true);
                coinTxt.text = "+" + (addStar * 10).ToString();
            }
            else
            {
                // A result no better than the stored one pays nothing and hides the label.
                coinTxt.gameObject.SetActive(false);
            }
            MrGameControl.SaveGameData();
            //加载数据
            MrUIMng.mrMainPanel.mrNorListPanel.UpdateItems();

            MrAdManager.LevelFinish("Level" + MrGameController.currentLevelId);
            Debug.Log(MrGameController.currentLevelId);
            // Advances to the next id until the end of LevelObjs. The new mrSave.currentLevelId is
            // written after the SaveGameData call above, so it is stored when Display saves again.
            if (MrGameController.currentLevelId < MrGameControl.LevelObjs.Length)
            {
                isNormalLevelClear = false;
                MrGameController.currentLevelId++;
                MrGameController.mrSave.currentLevelId = MrGameController.currentLevelId;
            }
            else
            {
                isNormalLevelClear = true;
            }


            
        }
        else
        {
            Debug.Log("没有更多章节");
        }
    }

    /// <summary>
    /// 保存手雷关卡数据
    /// </summary>
    void SaveDataGrenadeLevel()
    {
        int currentLevel = MrGameController.currentLevelId;
        // Same scheme as normal mode with 12 levels per chapter. For example, level 13 is chapter
        // 2, index 0.
        int chapter = currentLevel % 12 > 0 ? currentLevel / 12 + 1 : currentLevel / 12;
        if (chapter <= MrGameControl.grenadeChapterNum)
        {
            int levelIndex = currentLevel - (chapter - 1) * 12 - 1;
            int levelData = MrGameController.mrSave.grenadeLevelData[chapter][levelIndex];

            Debug.Log("数据：" + levelData + "关卡：" + currentLevel + "星星：" + starNum);

            // The first record and better results follow the same star and coin rules as normal
            // mode, but write the grenade totals and data.
            if (levelData == 0 || levelData == -1)
            {
                MrGameController.mrSave.grenadeTotalStars += starNum;
                if (MrGameController.mrSave.grenadeArriveLevelNum < MrGameController.mrSave.grenadeTotalLevelNum)
                    MrGameController.mrSave.grenadeArriveLevelNum++;
                if (starNum == 0)
                {
                    MrGameController.mrSave.grenadeLevelData[chapter][levelIndex] = -10;
                }
                else
                {
                    MrGameController.mrSave.grenadeLevelData[chapter][levelIndex] = starNum;
                }
                Debug.Log("手雷章节：" + chapter + "宿营：" + MrGameController.mrSave.grenadeLevelData[chapter][levelIndex] + "星星数：" + starNum);
                if (levelIndex + 1 < 12)
                {
                    MrGameController.mrSave.grenadeLevelData[chapter][levelIndex + 1] = 0;
                }
                else if (chapter + 1 <= MrGameControl.grenadeChapterNum)
                {
                    MrGameController.mrSave.grenadeLevelData[chapter + 1][0] = 0;
                }
                if (starNum > 0)
                {
                    getCoinNum = starNum * 10;
                    MrGameController.mrSave.coinNum += starNum * 10;
                    Debug.Log("获取金币：" + MrGameController.mrSave.coinNum);
                    coinTxt.gameObject.SetActive(true);
                    coinTxt.text = "+" + (starNum * 10);
                }
                else
                {
                    coinTxt.gameObject.SetActive(false);
                }
            }
            else if (starNum > levelData && starNum > 0)
            {
                int addStar;
                if (levelData == -10)
                {
                    addStar = starNum;
                }
                else
                {
                    addStar = starNum - levelData;
                }
                MrGameController.mrSave.grenadeTotalStars += addStar;
                if (starNum == 0)
                {
                    MrGameController.mrSave.grenadeLevelData[chapter][levelIndex] = -10;
                }
                else
                {
                    MrGameController.mrSave.grenadeLevelData[chapter][levelIndex] = starNum;
                }
                getCoinNum = addStar * 10;
                MrGameController.mrSave.coinNum += addStar * 10;
                Debug.Log("获取金币：" + MrGameController.mrSave.coinNum);
                coinTxt.gameObject.SetActive(true);
                coinTxt.text = "+" + (addStar * 10);
            }
            else
            {
                coinTxt.gameObject.SetActive(false);
            }
            MrGameControl.SaveGameData();
            //加载数据
            MrUIMng.mrMainPanel.mrGrenadeListPanel.UpdateItems();

            MrAdManager.LevelFinish("ALevel" + MrGameController.currentLevelId);
            Debug.Log(MrGameController.currentLevelId);
            // The advance stops at the end of grenadeLevelObjs, and the next id is kept in
            // greCurrentLevelId.
            if (MrGameController.currentLevelId < MrGameControl.grenadeLevelObjs.Length)
            {
                isNormalLevelClear = false;
                MrGameController.currentLevelId++;
                MrGameController.mrSave.greCurrentLevelId = MrGameController.currentLevelId;
            }
            else
            {
                isNormalLevelClear = true;
            }
        }
        else
        {
            Debug.Log("没有更多章节");
        }
    }

    #region 剧本杀推广

    public GameObject tipPanel; // 提示面板
    public GameObject[] stars; // 星星的数量

    // 显示提示面板的图标亮起效果
    public void ShowTipPanel(int starCount)
    {
        
        tipPanel.gameObject.SetActive(true);
        //设置星星亮起
        for (int i = 0; i < stars.Length; i++)
        {
            // Old fades are stopped before colours are set, so reopening the panel does not stack
            // loops.
            stars[i].GetComponent<Image>().DOKill();
            // Earned stars stay solid white. The rest pulse between opaque and clear every 0.5 s
            // without end; for example, one star leaves the second and third pulsing.
            if (i < starCount)
            {
                stars[i].GetComponent<Image>().color = Color.white;
            }
            else
            {
                stars[i].GetComponent<Image>().color = Color.white;
                stars[i].GetComponent<Image>().DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    public void CloseTipPanel()
    {
        tipPanel.gameObject.SetActive(false);
    }

    public void TipBtnClick()
    {
        // Only a finished rewarded ad sets the "FreeTipBtn" preference, closes the tip panel and
        // restarts the level.
        MrAdManager.Instance.ShowIncent(() => {
            // 设置是否弹出广告标志位为1
            PlayerPrefs.SetInt("FreeTipBtn", 1);
            tipPanel.gameObject.SetActive(false);
            RestartBtnClick();
            MrAdManager.Event("free_advise", "", "");
        });
    }
    #endregion
}
