/// <summary>
/// Saved progress (coins, stars, level progress and skins) that MrGameController stores in PlayerPrefs as JSON.
/// Level data is kept as [chapter, from 1][level, from 0]: -1 locked, 0 unlocked and unscored, -10 skipped with no
/// stars, 1..3 the stars won.
/// </summary>
public class MrSave
{
    public int coinNum;

    public int totalStars;
    public int grenadeTotalStars;
    public int taskTotalStars;

    public int arriveLevelNum;
    public int totalLevelNum;
    public int grenadeArriveLevelNum;
    public int grenadeTotalLevelNum;
    public int taskArriveLevelNum;
    public int taskTotalLevelNum;

    public int currentLevelId = 1;
    public int greCurrentLevelId = 1;
    public int taskCurrentLevelId = 1;

    public int UnLockGrenade;
    public int UnLockTask;

    public int[][] normalLevelData;
    public int[][] grenadeLevelData;
    public int[][] taskLevelData;

    public int[] skinState;
    public int currentSkinIndex;

    public MrSave()
    {
    }

    /// <summary>
    /// 新存档：每种模式只开放第一章第一关，拥有皮肤 0。
    /// </summary>
    public MrSave(int chapterNum, int grenadeChapterNum, int taskChapterNum)
    {
        totalLevelNum = chapterNum * 16;
        grenadeTotalLevelNum = grenadeChapterNum * 12;
        taskTotalLevelNum = taskChapterNum * 3;
        normalLevelData = NewLevelData(chapterNum, 16);
        grenadeLevelData = NewLevelData(grenadeChapterNum, 12);
        taskLevelData = NewLevelData(taskChapterNum, 3);
        skinState = new int[14];
        skinState[0] = 1;
    }

    static int[][] NewLevelData(int chapterNum, int levelNum)
    {
        int[][] data = new int[chapterNum + 1][];
        for (int i = 0; i <= chapterNum; i++)
        {
            data[i] = new int[levelNum];
            for (int j = 0; j < levelNum; j++)
            {
                data[i][j] = -1;
            }
        }
        data[1][0] = 0;
        return data;
    }
}
