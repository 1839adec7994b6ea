/*
 * Plays normal mode through the host's click, mouse and wait commands: a fresh save and restart,
 * the level list and chapter intros, a shot's flight, the result panel's stars, coins and buttons,
 * mode unlocks and the skip panel. Shoot(1.8, -3) is the clearing shot in every level used here,
 * while Miss spends a bullet without a kill. Tests set Save fields or controller arrays before
 * playing and read the outcome from Save, PlayerPrefs and UI text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    static MrGameController Controller => MrGameController.Instance;

    static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

    static int LitStars => MrUIManager.Instance.mrResultPanel.starImgs.Count(i => i.enabled);

    /// <summary>
    /// Fires high at (-2.5, 4), away from the enemy. Each call spends one bullet, so with the usual
    /// three bullets, Miss(3) ends play.
    /// </summary>
    static void Miss(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Shoot(-2.5f, 4, 0.6f);
        }
    }

    [Fact]
    public void StartMakesANewSaveAndShowsTheSavedProgressAfterARestart()
    {
        // A fresh save opens level 1 with 0 and locks both level 2 and chapter 2's first level
        // with -1.
        Assert.Equal(new[] { 0, -1 }, Save.normalLevelData[1].Take(2));
        Assert.Equal(-1, Save.normalLevelData[2][0]);
        Assert.Equal("0", Text("MainPanel/starsTxt"));
        Assert.Same(Controller.bgSprites[0], MrUIManager.Instance.mrMainPanel.norImgBg.sprite);
        // 15 plus the clear of level 1 gives the 16 reached levels that the later background check
        // relies on.
        Save.arriveLevelNum = 15;
        PlayNormal(1);
        Shoot(1.8f, -3);

        // Resetting and starting again rebuilds the game from the saved data: 3 stars, 30 coins at
        // ten a star, both modes still locked and level 2 as the current level.
        EngineHost.Reset();
        Start();

        Assert.Equal("3", Text("MainPanel/starsTxt"));
        Assert.Equal("30", Text("MainPanel/coinTxt"));
        Assert.False(Get<Button>("greListBtn").interactable);
        Assert.False(Get<Button>("taskListBtn").interactable);
        // 16 levels reached: chapter 2's background
        Assert.Same(Controller.bgSprites[1], MrUIManager.Instance.mrMainPanel.norImgBg.sprite);
        Assert.Equal(2, MrGameController.currentLevelId);
    }

    [Fact]
    public void NormalListShowsProgressAndLevelStatesAndOpensAChapterWithItsIntro()
    {
        Save.normalLevelData[1][15] = 0;
        PlayNormal(16);
        Shoot(1.8f, -3);
        Do("click ResultPanel/closeBtn", "wait 1");

        // One level is cleared out of 80. Level 15 was never opened and stays locked, while
        // clearing 16 opens 17 but not 18.
        Assert.Equal("1/80", Text("mrNorListPanel/levelTxt"));
        Assert.True(Shown("Level16/stars2"));
        Assert.False(Get<Button>("Level15/levelBtn").interactable);
        Assert.True(Get<Button>("Level17/levelBtn").interactable);
        Assert.False(Shown("Level17/stars2"));
        Assert.False(Get<Button>("Level18/levelBtn").interactable);

        // Level 17 begins chapter 2, so opening it shows the chapter intro and keeps isStart false
        // until the intro hides after about 1.5 s.
        Do("click Level17/levelBtn", "wait 0.6");
        Assert.True(Shown("GamePanel"));
        Assert.Equal("第2章", Text("chapterObj/chapterTxt"));
        Assert.Equal("Level17(Clone)", Level.name);
        Assert.False(MrGameController.isStart);
        Do("wait 1.5");
        Assert.False(Shown("chapterObj"));
        Assert.True(MrGameController.isStart);
        Assert.Equal("第17关", Text("GamePanel/levelTxt"));
    }

    [Fact]
    public void ShotFliesAtConstantSpeedAndAKillSlowsTimeAndEndsTheLevel()
    {
        PlayNormal(1);
        Do("mouse 1.8 -2.4 down", "mouse 1.8 -2.4 up", "wait 0.05");
        Rigidbody2D bullet = Level.GetComponentInChildren<MrBullet>().rigid;
        MrEnemy enemy = Level.GetComponentInChildren<MrEnemy>();

        // the hand at (-2, -3) turns to the head at (1.8, -2.4); the bullet flies there from the gun at (-1.5, -3)
        Assert.Equal(8.97f, Level.GetComponentInChildren<MrPlayer>().handTrans.eulerAngles.z, 1);
        // The speed is 20. The direction (3.3, 0.6) has a normalised y of 0.6 / 3.354 ≈ 0.179, and
        // the hand's angle is atan2(0.6, 3.8) ≈ 8.97°.
        Assert.Equal(20, bullet.velocity.magnitude, 3);
        Assert.Equal(0.179f, bullet.velocity.normalized.y, 2);
        Assert.Equal("2", Text("GamePanel/bulletTxt"));
        // Polls in 0.01 s steps, for at most 0.3 s, until the enemy is dead.
        for (int i = 0; i < 30 && !enemy.isDead; i++)
        {
            Do("wait 0.01");
        }
        Assert.True(enemy.isDead);
        // A kill halves the time scale; 0.2 s later it is back at 1 and play has stopped.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Shown("ResultPanel"));
        Do("wait 0.2");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MrGameController.isStart);
    }

    [Fact]
    public void ResultShowsStarsAndTriplesTheCoinsOnceThenGoesToTheNextLevel()
    {
        PlayNormal(1);
        Shoot(1.8f, -3);
        Assert.Equal("+30", Text("ResultPanel/coinTxt"));
        Assert.Equal(3, LitStars);
        Assert.False(Shown("ResultPanel/tipPanel"));
        Assert.False(Shown("ResultPanel/videoBtn2"));

        // Tripling turns the clear's 30 coins into 90. The second click comes after the first has
        // taken effect and adds nothing.
        Do("click tripleAdBtn", "wait 0.6", "click tripleAdBtn");
        Assert.Equal(90, Save.coinNum);
        Assert.Equal("90", Text("ResultPanel/coinTxtTitle"));

        Do("wait 0.5", "click nextBtnRect", "wait 2");
        Assert.False(Shown("ResultPanel"));
        Assert.Equal("Level2(Clone)", Level.name);
        Assert.Equal("第2关", Text("GamePanel/levelTxt"));
        Assert.Equal("3", Text("GamePanel/bulletTxt"));
        Assert.True(MrGameController.isStart);

        // a three-star result hides the next button for 2.5 s; left sooner, the next result still shows it
        Shoot(1.8f, -3, 1);
        Assert.False(Shown("nextBtnRect"));
        Do("click ResultPanel/restartBtn", "wait 2");
        Miss(1);
        Shoot(1.8f, -3);
        Assert.True(Shown("nextBtnRect"));
    }

    [Fact]
    public void BelowThreeStarsTheTipRestartsTheLevelAndAVideoAddsABullet()
    {
        PlayNormal(1);
        Miss(1);
        // One miss drops the clear to two stars, which brings up the tip panel and both video
        // buttons.
        Shoot(1.8f, -3);
        Assert.Equal(2, LitStars);
        Assert.True(Shown("ResultPanel/tipPanel"));
        Assert.True(Shown("ResultPanel/videoBtn"));
        Assert.True(Shown("ResultPanel/videoBtn2"));

        Do("click tipBtn", "wait 2");
        Assert.False(Shown("ResultPanel"));
        // Using the tip records FreeTipBtn as 1 and restarts level 1 with three bullets.
        Assert.Equal(1, PlayerPrefs.GetInt("FreeTipBtn"));
        Assert.Equal(1, MrGameController.currentLevelId);
        Assert.Equal("3", Text("GamePanel/bulletTxt"));

        Miss(1);
        Shoot(1.8f, -3);
        Do("click tipCloseBtn");
        Assert.False(Shown("ResultPanel/tipPanel"));
        // The video restarts the level with a fourth bullet. Coins stay at 20 because only the
        // first two-star clear gained stars; the second clear at the same stars pays nothing.
        Do("click ResultPanel/videoBtn", "wait 2");
        Assert.Equal("Level1(Clone)", Level.name);
        Assert.Equal("4", Text("GamePanel/bulletTxt"));
        Assert.Equal(20, Save.coinNum);
    }

    [Fact]
    public void ExtraBulletFor200CoinsGivesOneMoreShotAndTooFewCoinsOpenTheShop()
    {
        PlayNormal(1);
        Miss(1);
        Shoot(1.8f, -3);
        // 199 is one coin short of the price: the shop opens over the result panel and nothing is
        // spent.
        Save.coinNum = 199;
        Do("click ResultPanel/videoBtn2", "wait 0.5");
        Assert.True(Shown("ShopPanel"));
        Assert.True(Shown("ResultPanel"));
        Assert.Equal(199, Save.coinNum);

        Save.coinNum = 200;
        Do("click ShopPanel/closeBtn", "click ResultPanel/videoBtn2", "wait 2");
        Assert.Equal(0, Save.coinNum);
        Assert.Equal("4", Text("GamePanel/bulletTxt"));
        // Three misses leave the bought fourth bullet, so the skip panel stays shut and the next
        // shot still clears the level.
        Miss(3);
        Assert.False(Shown("skipPanel"));
        Shoot(1.8f, -3);
        Assert.True(Shown("ResultPanel"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(80)]
    public void RestartReplaysTheClearedLevel(int id)
    {
        // (id - 1) / 16 + 1 picks the chapter row and (id - 1) % 16 the slot; id 80 gives row 5,
        // slot 15.
        Save.normalLevelData[(id - 1) / 16 + 1][(id - 1) % 16] = 0;
        PlayNormal(id);
        Miss(1);
        Shoot(1.8f, -3);
        Do("click ResultPanel/restartBtn", "wait 2");

        Assert.Equal(id, MrGameController.currentLevelId);
        Assert.Equal(id, Save.currentLevelId);
        Assert.Equal($"Level{id}(Clone)", Level.name);
        Assert.Equal("3", Text("GamePanel/bulletTxt"));
        Assert.True(MrGameController.isStart);
    }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(1, 2)]
    [InlineData(4, 1)]
    public void StarsFallByOneForEachShotBeyondTheGoldOnesButNeverBelowOne(int misses, int stars)
    {
        // Five bullets allow four misses before the clear. Stars are 3 minus the misses but never
        // below 1, so 4 misses give 1.
        Controller.totalBulletNum[0] = 5;
        PlayNormal(1);
        Miss(misses);
        Shoot(1.8f, -3);

        Assert.Equal(stars, Save.normalLevelData[1][0]);
        Assert.Equal(stars, Save.totalStars);
        Assert.Equal(stars, LitStars);
    }

    [Theory]
    [InlineData(0, 3, 30, 1)]
    [InlineData(1, 2, 20, 0)]
    [InlineData(3, 0, 0, 0)]
    [InlineData(-10, 3, 30, 0)]
    public void AClearPaysTenCoinsAStarOnlyForTheStarsGained(int before, int starsGained, int coins, int arrived)
    {
        // Stars gained are 3 minus the earlier count, with -10 counting as none, and each pays 10
        // coins. A slot of 0 gives 3 stars and 30 coins, 1 gives 2 and 20, and 3 gives nothing and
        // hides the coin text. arriveLevelNum rises only in the row whose slot held 0.
        Save.normalLevelData[1][0] = before;
        PlayNormal(1);
        Shoot(1.8f, -3);

        Assert.Equal(3, Save.normalLevelData[1][0]);
        Assert.Equal(starsGained, Save.totalStars);
        Assert.Equal(coins, Save.coinNum);
        Assert.Equal(arrived, Save.arriveLevelNum);
        Assert.Equal(coins > 0, Shown("ResultPanel/coinTxt"));
        if (coins > 0)
        {
            Assert.Equal("+" + coins, Text("ResultPanel/coinTxt"));
        }
    }

    [Theory]
    [InlineData(46, 0, 0, null, "解锁手雷模式</size>\n(49/50)")]
    [InlineData(47, 1, 0, "grenadeImg", "解锁任务模式</size>\n(50/100)")]
    [InlineData(97, 1, 1, "taskImg", null)]
    public void ModesUnlockAtFiftyAndAHundredStarsAndTheTipShowsTheNextGoal(int stars, int grenade, int task, string image, string tip)
    {
        // The clear adds 3 stars. 46 reaches 49, so the tip shows 49/50; 47 reaches 50, unlocks
        // grenades and points to 100; 97 reaches 100, unlocks tasks and leaves no tip. The grenade
        // flag is preset to match the starting stars.
        Save.totalStars = stars;
        Save.UnLockGrenade = stars >= 50 ? 1 : 0;
        PlayNormal(1);
        Shoot(1.8f, -3);

        Assert.Equal(grenade, Save.UnLockGrenade);
        Assert.Equal(task, Save.UnLockTask);
        Assert.Equal(image != null, Shown("UnLockPanel"));
        if (image != null)
        {
            Assert.Equal(image == "grenadeImg", Get<Image>("UnLockPanel/grenadeImg").enabled);
            Assert.Equal(image == "taskImg", Get<Image>("UnLockPanel/taskImg").enabled);
        }
        Assert.Equal(tip != null, Shown("ResultPanel/tipObj"));
        if (tip != null)
        {
            Assert.Equal("<size=30>" + tip, Text("modelTipTxt"));
            Assert.Equal(grenade == 0, Get<Image>("tipObj/grenadeImg").enabled);
        }

        Do("click UnLockPanel/closeBtn", "click ResultPanel/closeBtn", "wait 1");
        Assert.Equal(grenade == 1, Get<Button>("greListBtn").interactable);
        Assert.Equal(task == 1, Get<Button>("taskListBtn").interactable);
    }

    [Fact]
    public void SkipPanelAfterTheLastMissSkipsFor200CoinsAsAZeroStarClear()
    {
        PlayNormal(1);
        // Two misses leave one bullet and no skip panel; the third miss ends play and opens it.
        Miss(2);
        Assert.False(Shown("skipPanel"));
        Miss(1);
        Assert.True(Shown("skipPanel"));
        Assert.False(MrGameController.isStart);

        Save.coinNum = 150;
        Transform counter = Find("skipPanel/coinTxt").transform;
        float x = counter.localPosition.x;
        // Short of 200 coins, the click shakes the coin counter, seen as a moved x in that frame
        // or the next. It then opens the shop after 0.5 s while the level's slot stays 0.
        Do("click skipBtn");
        float x1 = counter.localPosition.x;
        Do("wait 0.01");
        Assert.True(x1 != x || counter.localPosition.x != x);
        Do("wait 0.5");
        Assert.True(Shown("ShopPanel"));
        Assert.True(Shown("skipPanel"));
        Assert.Equal(0, Save.normalLevelData[1][0]);

        Save.coinNum = 200;
        Do("click ShopPanel/closeBtn", "click skipBtn", "wait 2");
        Assert.Equal(0, Save.coinNum);
        // A skip saves -10 for the level and opens level 2 with 0, adds no stars and loads the
        // next level.
        Assert.Equal(new[] { -10, 0 }, Save.normalLevelData[1].Take(2));
        Assert.Equal(0, Save.totalStars);
        Assert.False(Shown("skipPanel"));
        Assert.Equal("Level2(Clone)", Level.name);
        Assert.True(MrGameController.isStart);
    }

    [Fact]
    public void SkipPanelRestartsTheLevelGoesHomeAndOpensTheShop()
    {
        PlayNormal(1);
        Miss(3);
        Do("click skipPanel/addBtn", "wait 0.5", "click ShopPanel/videoBtn", "wait 0.6");
        // The shop's video puts between 50 and 99 coins on the skip panel's counter.
        Assert.InRange(int.Parse(Text("skipPanel/coinTxt")), 50, 99);

        Do("click skipPanel/restartBtn", "wait 2");
        Assert.False(Shown("skipPanel"));
        Assert.Equal("3", Text("GamePanel/bulletTxt"));
        Assert.True(MrGameController.isStart);

        Miss(3);
        // Home unloads the level and returns to the main panel.
        Do("click skipPanel/homeBtn", "wait 1");
        Assert.False(Shown("GamePanel"));
        Assert.True(Shown("MainPanel/norListBtn"));
        Assert.True(Level == null);
    }
}
