/// <summary>
/// 任务模式关卡列表，每章 3 个任务关，每个任务关连续玩 5 个普通关卡。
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
        MrGrenadeListPanel.UpdateItem(chapterPanels, taskLevel - 1, 3, MrGameControl.taskChapterNum);
        MrGrenadeListPanel.UpdateItem(chapterPanels, taskLevel, 3, MrGameControl.taskChapterNum);
    }
}
