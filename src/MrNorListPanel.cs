/*
 * Runs the normal-mode level selection panel. It slides up from below when opened and back down
 * when closed, and it shows how far the player has reached out of the total number of levels. It
 * refreshes level buttons through chapterPanels, where each chapter panel holds 16 mrLevelItems
 * and chapter and level indexes are 0-based.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrNorListPanel : MonoBehaviour
{
    private MrUIManager mrUIMng;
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

    public RectTransform panel;
    /// <summary>
    /// Indexed by 0-based chapter number; each entry's mrLevelItems is indexed by position within
    /// that chapter.
    /// </summary>
    public MrChapterPanel[] chapterPanels;

    public Button closeBtn;
    public Text levelTxt;
    public Image selectImg;


    void Awake()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    /// <summary>
    /// Rebuilt on every enable from the save, as reached level over total levels.
    /// </summary>
    void OnEnable()
    {
        levelTxt.text = MrGameController.mrSave.arriveLevelNum.ToString() + "/" + MrGameController.mrSave.totalLevelNum.ToString();
    }

    void Start()
    {

    }

    private int arrivedNum;
    private int totalLevelNum;
    private void Init()
    {
        totalLevelNum = 80;

        if (totalLevelNum % 16 > 0)
        {
            int tempNum = totalLevelNum / 16;
        }
        else
        {
            int tempNum = totalLevelNum / 16;

        }
    }

    public void CloseBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        InDisplay();
    }

    /// <summary>
    /// The start position is reset to -100 before the tween, so every opening slides up the same
    /// distance to 1258.
    /// </summary>
    public void Display()
    {
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, -100);
        gameObject.SetActive(true);
        panel.DOAnchorPosY(1258, 0.3f);
    }

    public void InDisplay()
    {
        panel.DOAnchorPosY(-100, 0.3f).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Refreshes the button for currentLevelId and the one after it. Level 20 is chapter 2, item 3,
    /// so item 4 is refreshed next. Level 16 is chapter 1, item 15, the last in its chapter, so
    /// chapter 2, item 0 is refreshed instead, but only if that chapter exists.
    /// </summary>
    public void UpdateItems()
    {
        int temp = MrGameController.currentLevelId;
        int tempArrivedChapterNum = temp % 16 > 0 ? (temp / 16 + 1) : (temp / 16);
        if (tempArrivedChapterNum <= MrGameControl.totalChapterNum)
        {
            int tempArrivedLevelNum = temp - (tempArrivedChapterNum - 1) * 16 - 1;
            Debug.Log((tempArrivedChapterNum - 1) + "---------" + tempArrivedLevelNum);
            chapterPanels[tempArrivedChapterNum - 1].mrLevelItems[tempArrivedLevelNum].UpdateItem();
            if (tempArrivedLevelNum + 1 < 16)
            {
                chapterPanels[tempArrivedChapterNum - 1].mrLevelItems[tempArrivedLevelNum + 1].UpdateItem();
            }
            else if (tempArrivedChapterNum + 1 <= MrGameControl.totalChapterNum)
            {
                chapterPanels[tempArrivedChapterNum].mrLevelItems[0].UpdateItem();

            }
        }
        else
        {
            Debug.Log("没有更多章节");
        }

    }

    /// <summary>
    /// 刷新第 levelNum 关（从 1 开始）的按钮，超出章节范围时忽略。
    /// </summary>
    protected static void UpdateItem(MrChapterPanel[] chapterPanels, int levelNum, int levelsPerChapter, int chapterNum)
    {
        // For example, with 16 levels per chapter, level 17 maps to chapter index 1 and item 0. C#
        // integer division truncates, so level 0 would also give chapter 0. The explicit levelNum
        // >= 1 check is what rejects it.
        int chapterIndex = (levelNum - 1) / levelsPerChapter;
        if (levelNum >= 1 && chapterIndex < chapterNum)
        {
            chapterPanels[chapterIndex].mrLevelItems[(levelNum - 1) % levelsPerChapter].UpdateItem();
        }
    }
}
