/*
 * Keeps game progress in PlayerPrefs as JSON and swaps level instances. Awake loads or creates the
 * save and copies currentLevelId from it, so it must run before anything reads mrSave or
 * currentLevelId. The level and shot arrays are indexed by level id minus one. Both loaders
 * destroy the previous instance, clone the prefab under the controller and pass shot counts to the
 * game panel through MrUIManager.Instance.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Game controller that loads and saves the progress, loads a level's prefab by its id, and hands the level's shot
/// counts to the game panel.
/// </summary>
public class MrGameController : MonoBehaviour
{
    public static MrGameController Instance;
    public static MrSave mrSave;
    public static bool isStart;
    public static int currentLevelId = 1;

    [Header("关卡预制体，下标为 id-1")]
    public GameObject[] LevelObjs;
    public GameObject[] grenadeLevelObjs;
    [Header("每关子弹数与金星子弹数，下标为 id-1")]
    public int[] totalBulletNum;
    public int[] goldBulletNum;

    public int totalChapterNum = 5;
    public int grenadeChapterNum = 2;
    public int taskChapterNum = 5;
    public Sprite[] bgSprites;
    public float UIScreenHeight = 1920;
    public bool ISTEST;

    [HideInInspector]
    public GameModel gameModel;
    [HideInInspector]
    public GameObject currentLevelObj;
    [HideInInspector]
    public MrLevel currentMrLevel;

    const string SaveKey = "MrSave";

    void Awake()
    {
        Instance = this;
        isStart = false;
        if (PlayerPrefs.HasKey(SaveKey))
        {
            mrSave = JsonConvert.DeserializeObject<MrSave>(PlayerPrefs.GetString(SaveKey));
        }
        else
        {
            // A new save is sized by the chapter counts and written at once, so the next start
            // takes the load path.
            mrSave = new MrSave(totalChapterNum, grenadeChapterNum, taskChapterNum);
            SaveGameData();
        }
        currentLevelId = mrSave.currentLevelId;
    }

    public void SaveGameData()
    {
        PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(mrSave));
        PlayerPrefs.Save();
    }

    public int GetTotalStars()
    {
        return mrSave.totalStars + mrSave.grenadeTotalStars + mrSave.taskTotalStars;
    }

    /// <summary>
    /// type：0 普通关，1 任务链第一关，2 任务链后续关卡。
    /// </summary>
    public void LoadLevelById(int id, int type)
    {
        Debug.Log("加载关卡：" + id + " 类型：" + type);
        // Ids start at 1: id 17 loads LevelObjs[16]; type is only logged here.
        LoadLevel(LevelObjs[id - 1]);
        MrUIManager.Instance.mrGamePanel.UpdateBulletInfo(totalBulletNum[id - 1], goldBulletNum[id - 1]);
    }

    public void LoadGrenadeLevelById(int id)
    {
        Debug.Log("加载手雷关卡：" + id);
        LoadLevel(grenadeLevelObjs[id - 1]);
        MrUIManager.Instance.mrGamePanel.UpdateGrenadeInfo(totalBulletNum[id - 1], goldBulletNum[id - 1]);
    }

    void LoadLevel(GameObject levelPrefab)
    {
        ClearAsset();
        // Destroy is deferred to the end of the frame, so the old and new levels coexist until
        // then.
        currentLevelObj = Instantiate(levelPrefab, transform);
        currentMrLevel = currentLevelObj.GetComponent<MrLevel>();
    }

    /// <summary>
    /// 结算面板已把 currentLevelId 推进到下一关。
    /// </summary>
    public void NextLevel(int type)
    {
        LoadLevelById(currentLevelId, type);
    }

    public void GrenadeNextLevel()
    {
        LoadGrenadeLevelById(currentLevelId);
    }

    public void ClearAsset()
    {
        // On the first load there is no current level, so nothing is destroyed.
        if (currentLevelObj != null)
        {
            Destroy(currentLevelObj);
        }
    }
}
