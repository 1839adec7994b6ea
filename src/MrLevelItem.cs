/*
 * Drives one level button in the level lists for normal, grenade and task modes. Init reads the
 * saved star count for the level from MrGameController.mrSave, choosing the per-chapter array and
 * the chapter size by mode, and switches the images, stars and button interactivity to one of
 * three looks. Clicking branches on the controller's current mode, marks this item as the list's
 * selection and records the level id. It then starts loading the level with isStart false, and
 * after half a second a coroutine swaps the main panel for the game panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MrLevelItem : MonoBehaviour
{

    public UnityEngine.UI.Image btnImg; // 按钮背景图像
    public UnityEngine.UI.Image rectImg; // 按钮框图像
    public UnityEngine.UI.Image unableImg; // 不可用时背景图像
    public Image selectImg; // 当前选定的图像
    public Image currentImg; // 当前图像
    [Header("任务模式完成图")]
    public Image finishImg; // 当前图像
    public GameObject[] stars; // 游戏对象数组，表示星星
    public Text levelIdTxt; // 文本元素，显示关卡ID
    public Button levelBtn; // 关卡按钮


    // 私有成员变量
    private int levelId;
    /// <summary>
    /// Kept from the last Init so that UpdateItem can rebuild the item with the same arguments.
    /// </summary>
    private int chapterId;
    private GameModel gamemodel;
    private void Awake()
    {
        // Registered once here rather than in Init, so repeated Init or UpdateItem calls add no
        // duplicate click listeners.
        levelBtn.onClick.AddListener(LevelBtnClick);
    }
    /// <summary>
    /// 初始化方法，根据传入的参数设置按钮及图像的状态
    /// </summary>
    /// <param name="levelId"></param>
    /// <param name="gamemodel"></param>
    public void Init(int levelId, int chapterId, GameModel gamemodel = GameModel.normal)
    {
        this.gamemodel = gamemodel;
        this.levelId = levelId;
        this.chapterId = chapterId;
        this.levelIdTxt.text = levelId + "";
        // levelIndex is the zero-based position inside the chapter; chapters span 16 normal, 12
        // grenade or 3 task ids.
        int levelIndex = levelId - (chapterId - 1) * 16 - 1;
        int starCount = 0;
        switch (gamemodel)
        {
            case GameModel.normal:
                levelIndex = levelId - (chapterId - 1) * 16 - 1;
                // Save data is indexed by chapterId, then by position; for example normal level 17
                // in chapter 2 gives 17 - 16 - 1 = 0.
                starCount = MrGameController.mrSave.normalLevelData[chapterId][levelIndex];
                break;
            case GameModel.grenade:
                // Grenade level 13 in chapter 2 gives 13 - 12 - 1 = 0.
                levelIndex = levelId - (chapterId - 1) * 12 - 1;
                starCount = MrGameController.mrSave.grenadeLevelData[chapterId][levelIndex];
                break;
            case GameModel.task:
                // Task level 4 in chapter 2 gives 4 - 3 - 1 = 0.
                levelIndex = levelId - (chapterId - 1) * 3 - 1;
                starCount = MrGameController.mrSave.taskLevelData[chapterId][levelIndex];
                break;
        }
        // A count of -1 greys the item out: only the unable background is shown, the button cannot
        // be clicked and UpdateStar's default case hides every star.
        if (starCount == -1)
        {
            UpdateStar(starCount);
            btnImg.enabled = false;
            rectImg.enabled = false;
            selectImg.enabled = false;
            currentImg.enabled = false;
            unableImg.enabled = true;
            levelBtn.interactable = false;
            if (gamemodel == GameModel.task)
            {
                finishImg.enabled = false;
            }
        }
        else if (starCount == 0)
        {
            // A count of 0 leaves the button clickable and shows the frame and the current marker
            // over the unable background, with no stars.
            UpdateStar(starCount);
            btnImg.enabled = false;
            rectImg.enabled = true;
            selectImg.enabled = false;
            currentImg.enabled = true;
            unableImg.enabled = true;
            levelBtn.interactable = true;
            if (gamemodel == GameModel.task)
            {
                finishImg.enabled = false;
            }
        }
        else
        {
            // Any positive count shows the normal background and frame, and the matching star
            // object; task mode also shows the finish image.
            UpdateStar(starCount);
            btnImg.enabled = true;
            rectImg.enabled = true;
            selectImg.enabled = false;
            currentImg.enabled = false;
            unableImg.enabled = false;
            levelBtn.interactable = true;
            if (gamemodel == GameModel.task)
            {
                finishImg.enabled = true;
            }
        }
    }
    /// <summary>
    /// 更新星星显示的方法
    /// </summary>
    /// <param name="starNum"></param>
    public void UpdateStar(int starNum)
    {
        // Exactly one object is active for counts 1 to 3, so each element is a whole one-, two- or
        // three-star display; any other value, including -1 and 0, hides them all.
        switch (starNum)
        {
            case 1:
                stars[0].SetActive(true);
                stars[1].SetActive(false);
                stars[2].SetActive(false);
                break;
            case 2:
                stars[0].SetActive(false);
                stars[1].SetActive(true);
                stars[2].SetActive(false);
                break;
            case 3:
                stars[0].SetActive(false);
                stars[1].SetActive(false);
                stars[2].SetActive(true);
                break;
            default:
                stars[0].SetActive(false);
                stars[1].SetActive(false);
                stars[2].SetActive(false);
                break;
        }
    }
    /// <summary>
    /// 更新Item
    /// </summary>
    public void UpdateItem()
    {
        // Re-reads the save with the last Init arguments, so the item picks up star changes made
        // since.
        Init(levelId, chapterId, gamemodel);
    }
    public void UpdateItemSkin(Color rectColor, Color btnColor)
    {
        // Only tints the images; Init toggles their enabled state but never their colours, so a
        // skin survives UpdateItem.
        rectImg.color = rectColor;
        btnImg.color = btnColor;
    }

    /// <summary>
    /// 按钮点击处理
    /// </summary>
    public void LevelBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // Branches on the controller's global mode, not on the gamemodel this item was initialised
        // with.
        switch (MrGameController.Instance.gameModel)
        {
            case GameModel.normal:
                NormalLevel();
                break;
            case GameModel.grenade:
                GrenadeLevel();
                break;
            case GameModel.task:
                TaskLevel();
                break;
        }
        // Sent after whichever mode handler ran.
        MrAdManager.Event("new_start_game", "listBtn", "");
    }
    // 关卡处理
    private void NormalLevel()
    {
        if (MrUIManager.Instance.mrMainPanel.mrNorListPanel.selectImg != null && MrUIManager.Instance.mrMainPanel.mrNorListPanel.selectImg != this.selectImg)
            MrUIManager.Instance.mrMainPanel.mrNorListPanel.selectImg.enabled = false;
        this.selectImg.enabled = true;

        // The level id goes both to the static controller field and to the save.
        MrGameController.currentLevelId = levelId;
        MrGameController.mrSave.currentLevelId = levelId;
        MrUIManager.Instance.mrMainPanel.mrNorListPanel.selectImg = this.selectImg;
        // isStart stays false while the level loads and the panels change; the coroutine sets it
        // back to true except on a chapter's first level.
        MrGameController.isStart = false;
        Debug.Log("------------------------" + levelId);
        // Normal mode passes 0 as the second argument, while task mode passes 1.
        MrGameController.Instance.LoadLevelById(levelId, 0);

        StartCoroutine(CloseUIPanel());
    }

    IEnumerator CloseUIPanel()
    {
        // Waits half a second before switching panels.
        yield return new WaitForSeconds(0.5f);
        MrUIManager.Instance.mrMainPanel.InDisplay();
        MrUIManager.Instance.mrGamePanel.Display(DisplayByType.mainNorList);
        Debug.Log("------------动画------------" + MrGameController.currentLevelId % 16);
        // With 16 ids per chapter, ids 1, 17, 33 and so on open a chapter; those play the chapter
        // intro animation and isStart is not set here.
        if (MrGameController.currentLevelId % 16 == 1)
        {
            MrUIManager.Instance.mrGamePanel.PlayComeChapterAnim(null);
        }
        else
        {
            MrGameController.isStart = true;
        }
    }
    // 手雷模式处理
    private void GrenadeLevel()
    {
        if (MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg != null && MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg != this.selectImg)
            MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg.enabled = false;
        this.selectImg.enabled = true;

        MrGameController.currentLevelId = levelId;
        MrGameController.mrSave.greCurrentLevelId = levelId;
        MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg = this.selectImg;
        MrGameController.isStart = false;
        MrGameController.Instance.LoadGrenadeLevelById(levelId);

        StartCoroutine(GrenadeCloseUIPanel());
    }
    IEnumerator GrenadeCloseUIPanel()
    {
        yield return new WaitForSeconds(0.5f);
        MrUIManager.Instance.mrMainPanel.InDisplay();
        MrUIManager.Instance.mrGamePanel.Display(DisplayByType.mainGreList);
        // With 12 ids per chapter, ids 1, 13, 25 and so on play the chapter intro animation.
        if (MrGameController.currentLevelId % 12 == 1)
        {
            MrUIManager.Instance.mrGamePanel.PlayComeChapterAnim(null);
        }
        else
        {
            MrGameController.isStart = true;
        }
    }
    // 任务模式处理
    private void TaskLevel()
    {
        if (MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg != null && MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg != this.selectImg)
            MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg.enabled = false;
        this.selectImg.enabled = true;
        // Resets the result panel's task index before each task level starts.
        MrResultPanel.taskLevelIndex = 0;
        // 获得关卡id
        MrGameController.currentLevelId = levelId * 5 + chapterId - 4;
        MrGameController.mrSave.taskCurrentLevelId = levelId;
        Debug.Log("------------------------" + levelId);

        MrUIManager.Instance.mrMainPanel.mrGrenadeListPanel.selectImg = this.selectImg;
        MrGameController.isStart = false;
        MrGameController.Instance.LoadLevelById(MrGameController.currentLevelId, 1);

        StartCoroutine(TaskCloseUIPanel());
    }
    IEnumerator TaskCloseUIPanel()
    {
        yield return new WaitForSeconds(0.5f);
        MrUIManager.Instance.mrMainPanel.InDisplay();
        MrUIManager.Instance.mrGamePanel.Display(DisplayByType.mainGreList);
        // Task mode skips the chapter animation check and always sets isStart after the delay.
        MrGameController.isStart = true;
    }
}
