/*
 * Keeps the shot counters for one level and gates play through the shared MrGameController.isStart
 * flag. UpdateBulletInfo or UpdateGrenadeInfo must run before a level's first shot, because it
 * resets usedNum to zero. Each UseBullet or UseGrenade call then counts one shot, updates the
 * remaining-shots text, and marks the projectile when it was the last. CheckLevelSuccess reads the
 * same counters to score stars, and it acts only while isStart is true, which the chapter intro
 * and the skip panel both clear.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game panel that shows the level and the shots left, counts the shots used, and scores the stars and opens the
/// result panel once every enemy is dead.
/// </summary>
public class MrGamePanel : MonoBehaviour
{
    public Text levelTxt;
    public Text bulletTxt;
    public GameObject chapterObj;
    public Text chapterTxt;
    public MrSkipPanel skipPanel;

    [HideInInspector]
    public int resultStarNum;

    private int totalNum;
    private int goldNum;
    private int usedNum;

    public void Display(DisplayByType type)
    {
        Debug.Log("游戏面板显示：" + type);
        gameObject.SetActive(true);
        levelTxt.text = "第" + MrGameController.currentLevelId + "关";
    }

    public void InDisplay()
    {
        InDisplaySkipPanel();
        chapterObj.SetActive(false);
        gameObject.SetActive(false);
    }

    public void DisplaySkipPanel()
    {
        MrGameController.isStart = false;
        skipPanel.gameObject.SetActive(true);
    }

    public void InDisplaySkipPanel()
    {
        skipPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 章节开场：显示章节标题片刻，然后执行 action 并开始游戏。
    /// </summary>
    public void PlayComeChapterAnim(Action action)
    {
        StartCoroutine(ComeChapterAnim(action));
    }

    IEnumerator ComeChapterAnim(Action action)
    {
        MrGameController.isStart = false;
        int levelsPerChapter = MrGameController.Instance.gameModel == GameModel.grenade ? 12 : 16;
        // Integer division groups levels into chapters: in grenade mode level 12 gives chapter 1
        // and level 13 gives chapter 2, while in other modes level 17 is the first of chapter 2.
        chapterTxt.text = "第" + ((MrGameController.currentLevelId - 1) / levelsPerChapter + 1) + "章";
        chapterObj.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        chapterObj.SetActive(false);
        action?.Invoke();
        // Set only after action has run, so any level setup inside it happens while
        // CheckLevelSuccess still ignores kills.
        MrGameController.isStart = true;
    }

    public bool IsCanShoot()
    {
        return usedNum < totalNum;
    }

    public void UpdateBulletInfo(int total, int gold)
    {
        totalNum = total;
        goldNum = gold;
        usedNum = 0;
        bulletTxt.text = totalNum.ToString();
    }

    public void UpdateGrenadeInfo(int total, int gold)
    {
        UpdateBulletInfo(total, gold);
    }

    public void UseBullet(MrBullet bullet)
    {
        bullet.isLastOne = UseShot();
    }

    public void UseGrenade(MrGrenade grenade)
    {
        grenade.isLastOne = UseShot();
    }

    /// <summary>
    /// 用掉一发，返回是否是最后一发。
    /// </summary>
    bool UseShot()
    {
        usedNum++;
        bulletTxt.text = (totalNum - usedNum).ToString();
        // With a total of 3, the third call leaves the text at 0 and returns true; a total of 0
        // makes even the first shot report as the last.
        return !IsCanShoot();
    }

    /// <summary>
    /// 敌人死亡时调用：游戏中且敌人全灭则结束本关。用掉的子弹不超过金星子弹数得 3 星，每多一发少 1 星，最少 1 星。
    /// </summary>
    public void CheckLevelSuccess()
    {
        if (!MrGameController.isStart || !MrGameController.Instance.currentMrLevel.IsSuccessLevel())
        {
            return;
        }
        // Cleared first so that a later enemy death cannot score and open the result panel a
        // second time.
        MrGameController.isStart = false;
        // With 2 gold shots: using 2 or fewer gives 3 stars, 3 gives 2, and 4 or more gives 1.
        resultStarNum = Mathf.Max(1, 3 - Mathf.Max(0, usedNum - goldNum));
        MrUIManager.Instance.mrResultPanel.Display();
    }
}
