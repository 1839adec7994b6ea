/// <summary>
/// Grenade-mode level list, 12 levels a chapter; it slides, closes and marks the current level as the normal list does.
/// </summary>
public class MrGrenadeListPanel : MrNorListPanel
{
    void OnEnable()
    {
        levelTxt.text = MrGameController.mrSave.grenadeArriveLevelNum.ToString() + "/" + MrGameController.mrSave.grenadeTotalLevelNum.ToString();
    }

    /// <summary>
    /// 刷新刚玩的关卡和下一关。
    /// </summary>
    public new void UpdateItems()
    {
        UpdateItem(chapterPanels, MrGameController.currentLevelId, 12, MrGameControl.grenadeChapterNum);
        UpdateItem(chapterPanels, MrGameController.currentLevelId + 1, 12, MrGameControl.grenadeChapterNum);
    }

    /// <summary>
    /// 刷新第 levelNum 关（从 1 开始）的按钮，超出章节范围时忽略。
    /// </summary>
    public static void UpdateItem(MrChapterPanel[] chapterPanels, int levelNum, int levelsPerChapter, int chapterNum)
    {
        int chapterIndex = (levelNum - 1) / levelsPerChapter;
        if (levelNum >= 1 && chapterIndex < chapterNum)
        {
            chapterPanels[chapterIndex].mrLevelItems[(levelNum - 1) % levelsPerChapter].UpdateItem();
        }
    }
}
