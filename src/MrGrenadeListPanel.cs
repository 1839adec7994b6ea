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
}
