/*
 * Tests the grenade and task modes, which a fresh save keeps locked. Each test sets the unlock
 * flag in Save, writes the data and restarts the engine so the main menu is rebuilt, then opens
 * the mode's level list. Grenades are thrown by pressing and releasing the mouse at world points
 * and blow up after a fuse. Task runs chain five normal levels through the result panel's next
 * button, and stars and progress are checked in each mode's own Save fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests : GameTest
{
    /// <summary>
    /// Writes the edited Save through the controller before the engine is reset and started, so the
    /// new session reads the unlock flags and level data just set.
    /// </summary>
    static void Restart()
    {
        MrGameController.Instance.SaveGameData();
        EngineHost.Reset();
        Start();
    }

    static bool Unlocked(string name) => Find(name).GetComponent<Button>().interactable;

    static void OpenGrenadeList()
    {
        Save.UnLockGrenade = 1;
        Restart();
        Do("click greListBtn", "wait 0.5");
    }

    static void PlayGrenade() => Do("click mrGrenadeListPanel/Chapter1/Level1/levelBtn", "wait 2.5");

    static void Throw(float x, float y)
    {
        // Press and release at one point, without the drag that the first grenade test makes.
        Do($"mouse {x} {y} down", $"mouse {x} {y} up");
    }

    [Fact]
    public void GrenadeThrownWithTheMeteredForceBlastsAfterThreeSeconds()
    {
        Assert.False(Unlocked("greListBtn"));
        // A normal-mode level id set here must come through the grenade clear untouched, as the
        // end of the test checks.
        Save.currentLevelId = 5;
        OpenGrenadeList();
        // Level13 sits under Chapter2, so the 24 grenade levels are listed twelve to a chapter.
        Assert.Equal("0/24", Text("mrGrenadeListPanel/levelTxt"));
        Assert.Equal("13", Text("mrGrenadeListPanel/Chapter2/Level13/levelIdTxt"));
        Assert.False(Unlocked("mrGrenadeListPanel/Chapter1/Level2/levelBtn"));
        PlayGrenade();
        Assert.Equal("GrenadeLevel1(Clone)", Level.name);
        Assert.True(MrGameController.isStart);
        MrGrenadeManager thrower = Level.GetComponentInChildren<MrGrenadeManager>();

        Do("mouse -1.7 -3 down");
        // Pressing shows the force meter with one bar lit; dragging right to -1.119 lights eight.
        Assert.True(thrower.forceTrans.gameObject.activeSelf);
        Assert.Equal(1, thrower.forceImgs.Count(i => i.enabled));
        // a drag of 0.881 gives force 0.381, the distance to the enemy over 8.4
        Do("mouse -1.119 -3 down");
        Assert.Equal(8, thrower.forceImgs.Count(i => i.enabled));
        Do("mouse -1.119 -3 up", "wait 2.8");
        Assert.False(thrower.forceTrans.gameObject.activeSelf);
        Assert.Equal("2", Text("GamePanel/bulletTxt"));
        Assert.False(Level.GetComponentInChildren<MrEnemy>().isDead);
        Assert.True(Shown("Wood"));

        // the blast throws the crate against the iron block, which sets it off
        Assert.Contains("爆炸速度", Output("wait 0.4"));
        Assert.False(Shown("TNT/text"));
        Assert.True(Level.GetComponentInChildren<MrEnemy>().isDead);
        Assert.True(Shown("ResultPanel"));
        // The stars go only to the grenade counters: 3 in the level's slot and in the grenade
        // total, and none in the normal total.
        Assert.Equal(3, Save.grenadeLevelData[1][0]);
        Assert.Equal(3, Save.grenadeTotalStars);
        Assert.Equal(0, Save.totalStars);
        // grenade progress is kept apart from the normal mode's level
        Assert.Equal(2, Save.greCurrentLevelId);
        Assert.Equal(5, Save.currentLevelId);
        Do("wait 1.5");
        Assert.False(Shown("Wood"));
    }

    [Fact]
    public void LastGrenadeThatKillsNobodyOpensTheSkipPanel()
    {
        OpenGrenadeList();
        PlayGrenade();
        // one at a time: a blast throws the grenades lying in its reach
        Throw(-2.3f, -3);
        Do("wait 4.5");
        Throw(-2.3f, -3);
        Do("wait 4.5");
        Assert.False(Shown("skipPanel"));
        Throw(-2.3f, -3);
        Throw(-2.3f, -3);
        Assert.Equal("0", Text("GamePanel/bulletTxt"));
        Assert.Single(Level.GetComponentsInChildren<MrGrenade>());
        // With no grenades left and no kill, the skip panel opens only once the last fuse has run
        // out, and the level's slot stays 0.
        Do("wait 4.5");
        Assert.True(Shown("skipPanel"));
        Assert.Equal(0, Save.grenadeLevelData[1][0]);
    }

    [Fact]
    public void TaskRunPlaysFiveLevelsAndSavesTheStarsOfTheFifth()
    {
        Assert.False(Unlocked("taskListBtn"));
        Save.UnLockTask = 1;
        Restart();
        Do("click taskListBtn", "wait 0.5");
        Assert.Equal("0/15", Text("mrTaskListPanel/levelTxt"));
        // Chapter2's Level4 shows id 4, so the 15 tasks are listed three to a chapter.
        Assert.Equal("4", Text("mrTaskListPanel/Chapter2/Level4/levelIdTxt"));
        Assert.False(Unlocked("mrTaskListPanel/Chapter1/Level2/levelBtn"));

        Do("click mrTaskListPanel/Chapter1/Level1/levelBtn", "wait 0.6");
        Assert.True(MrGameController.isStart);
        // Task 1 plays normal levels 2 to 6. Each clear before the fifth moves taskTxt to i/5 and
        // keeps the result panel's close button hidden, and nextBtnRect loads the following level.
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal($"Level{i + 1}(Clone)", Level.name);
            Shoot(1.8f, -3);
            Assert.Equal(i + "/5", Text("taskTxt"));
            Assert.False(Shown("ResultPanel/closeBtn"));
            Do("click nextBtnRect", "wait 2");
        }
        Assert.Equal(0, Save.taskTotalStars);
        Shoot(1.8f, -3);
        Assert.False(Shown("taskTxt"));
        // Task 1 is saved with 3 stars, task 2 is opened with 0 and task 3 is still locked at -1.
        Assert.Equal(new[] { 3, 0, -1 }, Save.taskLevelData[1]);
        Assert.Equal(3, Save.taskTotalStars);
        Assert.Equal(2, Save.taskCurrentLevelId);

        Do("click ResultPanel/closeBtn", "wait 1");
        Assert.Equal("1/15", Text("mrTaskListPanel/levelTxt"));
        Assert.True(Find("mrTaskListPanel/Chapter1/Level1/finishImg").GetComponent<Image>().enabled);
        Assert.True(Unlocked("mrTaskListPanel/Chapter1/Level2/levelBtn"));
    }

    [Fact]
    public void TaskRunEndingAChapterSkipsTheNextChaptersOpener()
    {
        Save.UnLockTask = 1;
        Save.taskLevelData[1][2] = 0;
        Restart();
        Do("click taskListBtn", "wait 0.5", "click mrTaskListPanel/Chapter1/Level3/levelBtn", "wait 0.6");
        // Task 3 runs levels 12 to 16, the end of chapter 1. Its clear opens chapter 2's first
        // task, and the next button then skips Level17 and loads Level18.
        for (int id = 12; id < 16; id++)
        {
            Assert.Equal($"Level{id}(Clone)", Level.name);
            Shoot(1.8f, -3);
            Do("click nextBtnRect", "wait 2");
        }
        Shoot(1.8f, -3);
        Assert.Equal(3, Save.taskLevelData[1][2]);
        Assert.Equal(0, Save.taskLevelData[2][0]);
        Assert.Equal(4, Save.taskCurrentLevelId);

        Do("click nextBtnRect", "wait 2");
        Assert.Equal("Level18(Clone)", Level.name);
        Assert.True(MrGameController.isStart);
    }
}
