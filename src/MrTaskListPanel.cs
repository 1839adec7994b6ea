/// <summary>
/// Task-mode level list, 3 task levels a chapter, each a run of five normal levels.
/// </summary>
public class MrTaskListPanel : MrNorListPanel
{
    void OnEnable()
    {
        levelTxt.text = MrGameController.mrSave.taskArriveLevelNum.ToString() + "/" + MrGameController.mrSave.taskTotalLevelNum.ToString();
    }

    /// <summary>
    /// 结算后 taskCurrentLevelId 已指向下一个任务关：刷新刚完成的和它。
    /// </summary>
    public new void UpdateItems()
    {
        int taskLevel = MrGameController.mrSave.taskCurrentLevelId;
        UpdateItem(chapterPanels, taskLevel - 1, 3, MrGameControl.taskChapterNum);
        UpdateItem(chapterPanels, taskLevel, 3, MrGameControl.taskChapterNum);
    }
}
