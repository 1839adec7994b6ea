/*
 * Drives the shop, skin, vending, settings, loading and channel screens through scripted UI
 * commands and checks both the visible counters and the persisted `Save` fields. Tests often call
 * `EngineHost.Reset()` then `Start()` to show that a change survives a restart, because the
 * reloaded state must still match. Several tests overwrite `Skins.skinType` or `Save.skinState`
 * before acting, so the expected outcomes follow from those overrides and not from the shipped
 * skin list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopSkinTests : GameTest
{
    static MrSkinPanel Skins => MrUIManager.Instance.mrMainPanel.mrSkinPanel;

    /// <summary>
    /// Lists the indices of the 14 skins whose state is 0, meaning not yet owned, in ascending
    /// order.
    /// </summary>
    static int[] Locked => Enumerable.Range(0, 14).Where(i => Save.skinState[i] == 0).ToArray();

    /// <summary>
    /// Reports whether the named object leaves its resting local position on any of five frames
    /// after `command`, which is how a rejected purchase is detected.
    /// </summary>
    static bool Shakes(string command, string name)
    {
        Transform target = Find(name).transform;
        // The rest position is read before the command runs, so movement that starts on the very
        // first frame still counts.
        Vector3 rest = target.localPosition;
        Do(command);
        bool moved = false;
        for (int i = 0; i < 5; i++)
        {
            moved |= target.localPosition != rest;
            Do("wait 0");
        }
        return moved;
    }

    [Fact]
    public void VideoInTheShopPaysTheMainPanelAndIsSavedButWithoutAnAdOnlyTips()
    {
        Do("click MainPanel/addBtn", "wait 0.5", "click ShopPanel/videoBtn", "wait 1");
        int coins = Save.coinNum;

        // A shop video pays a random amount from 50 to 99, and the shop closes once it has paid.
        Assert.InRange(coins, 50, 99);
        Assert.Equal(coins.ToString(), Text("MainPanel/coinTxt"));
        Assert.False(Shown("ShopPanel"));

        // After the restart the coin count must still equal `coins`, which proves the reward was
        // saved. The same count also shows that a failed video pays nothing.
        EngineHost.Reset();
        Start();
        TJCfg.adOpen = false;
        try
        {
            string log = Output("click MainPanel/addBtn", "wait 0.5", "click ShopPanel/videoBtn", "wait 1");
            Assert.Contains("ShowToast(暂无广告，请稍后尝试)", log);
        }
        finally
        {
            // `adOpen` is static config, so it is restored even if the assertion throws; otherwise
            // later tests would run with ads off.
            TJCfg.adOpen = true;
        }
        Assert.Equal(coins, Save.coinNum);
        Assert.True(Shown("ShopPanel"));
    }

    [Theory]
    [InlineData(1, "mrSkinPanel/coinTxt")]
    [InlineData(2, "vendingCoinTxt")]
    [InlineData(3, "skipPanel/coinTxt")]
    [InlineData(4, "ResultPanel/coinTxtTitle")]
    public void ShopRewardGoesToTheCounterOfThePanelThatOpenedIt(int comeType, string counter)
    {
        Save.coinNum = 1000;
        // Each `comeType` reaches the shop from a different panel. In case 3 three identical shots
        // bring up the skip panel, and in the default case the shot at (1.8, -3) finishes the
        // level and shows the result panel.
        switch (comeType)
        {
            case 1:
                Do("click skinBtn", "wait 1", "click mrSkinPanel/addBtn");
                break;
            case 2:
                Do("click skinBtn", "wait 1", "click vendingMachineBtn", "wait 1", "click vendAddBtn");
                break;
            case 3:
                PlayNormal(1);
                Shoot(-2, 4, 1);
                Shoot(-2, 4, 1);
                Shoot(-2, 4, 1);
                Do("click skipPanel/addBtn");
                break;
            default:
                PlayNormal(1);
                Shoot(1.8f, -3);
                Do("click ResultPanel/addBtn");
                break;
        }
        // The count is taken after navigating, so the difference measures only the video reward.
        int before = Save.coinNum;
        Do("wait 0.5", "click ShopPanel/videoBtn", "wait 1");

        Assert.InRange(Save.coinNum - before, 50, 99);
        Assert.Equal(Save.coinNum.ToString(), Text(counter));
    }

    [Fact]
    public void SkinsArePreviewedBoughtSelectedAndWonFromTheVendingMachine()
    {
        Save.coinNum = 800;
        Do("click skinBtn", "wait 1");
        Skins.skinType[2] = 0; // a paid skin: the game's list has only vending and sign-in ones
        // Each skin sits about 200 scroll units apart: -150 shows skin 1, -350 skin 2 and -550
        // skin 3.
        Do("scroll -350");

        Assert.Equal("皮肤2", Text("skinNameTxt"));
        Assert.Equal("x300", Text("priceTxt"));
        Assert.True(Shown("unLockTrans/unLock0"));
        Assert.False(Shown("selectBtn"));

        Do("click buyBtn", "click selectBtn");
        // 800 minus the 300 price leaves 500, which is exactly one vending pull, so the pull below
        // leaves 0.
        Assert.Equal(500, Save.coinNum);
        Assert.Equal("500", Text("mrSkinPanel/coinTxt"));
        Assert.Equal(2, Save.currentSkinIndex);
        Assert.True(Skins.usingImg.enabled);

        Do("click vendingMachineBtn", "wait 1", "click vendingBtn", "wait 2");
        // Skin 0 is owned from the start and skin 2 was just bought, so exactly one other skin
        // must have been won.
        int won = Enumerable.Range(0, 14).Single(i => i != 0 && i != 2 && Save.skinState[i] == 1);
        Assert.Equal("皮肤" + won, Text("vendingRewardTxt"));
        Assert.Equal(0, Save.coinNum);
        Assert.Equal("0", Text("vendingCoinTxt"));

        EngineHost.Reset();
        Start();
        // 14 skins minus skin 0, skin 2 and the won skin leaves 11 locked after reloading.
        Assert.Equal(11, Locked.Length);
        Assert.Equal(1, Save.skinState[2]);
        Assert.Equal(1, Save.skinState[won]);
        Assert.Equal(2, Save.currentSkinIndex);

        // scrolled past the last skin, the panel and the skin it selects stay on skin 0
        Do("click skinBtn", "wait 1", "scroll 100", "scroll -3000", "click selectBtn");
        Assert.Equal("皮肤0", Text("skinNameTxt"));
        Assert.Equal(0, Save.currentSkinIndex);
    }

    [Fact]
    public void BuyButtonPaysThePreviewedSkinsPriceAndTooFewCoinsShakeAndOpenTheShop()
    {
        Save.coinNum = 200;
        Do("click skinBtn", "wait 1");
        Skins.skinType[2] = 0;
        Skins.skinType[3] = 0;
        // Making skin 3 paid with condition "100" gives it a price of 100, below the 200 held,
        // whereas skin 2 costs 300.
        Skins.skinCondition[3] = "100";
        Do("scroll -150");
        // Skin 1 is a vending skin, so it shows the vending-machine label instead of a buy button.
        Assert.Equal("自动售货机", Text("unBuyTxt"));
        Assert.False(Shown("buyBtn"));

        Do("scroll -350");
        Assert.True(Shakes("click buyBtn", "mrSkinPanel/coinTxt"));
        Assert.True(Shown("ShopPanel"));
        Assert.Equal(200, Save.coinNum);
        // The video pays at most 99, so even then 299 is still short of skin 2's 300 and only skin
        // 3 stays affordable.
        Do("click ShopPanel/videoBtn", "wait 1");
        int coins = Save.coinNum;
        Assert.Equal(coins.ToString(), Text("mrSkinPanel/coinTxt"));

        Do("scroll -550");
        Assert.Equal("x100", Text("priceTxt"));
        Do("click buyBtn");
        Assert.Equal(coins - 100, Save.coinNum);
        Assert.Equal(1, Save.skinState[3]);
        // Buying on skin 3 charges that skin's price and never touches the skin previewed earlier.
        Assert.Equal(0, Save.skinState[2]);
    }

    [Fact]
    public void VendingMachineAwardsOnlyLockedFreeSkinsTipsWhenNoneIsLeftAndOpensTheShopWhenPoor()
    {
        Do("click skinBtn", "wait 1");
        Skins.skinType[3] = 0;
        // Only skins 3, 5 and 9 are left locked, and skin 3 was made paid. The pull below awarding
        // skin 5 shows that only skin 5 qualifies.
        Save.skinState = Enumerable.Repeat(1, 14).ToArray();
        Save.skinState[3] = Save.skinState[5] = Save.skinState[9] = 0;
        Save.coinNum = 1000;

        Do("click vendingMachineBtn", "wait 1", "click vendingBtn", "wait 2");
        Assert.Equal(new[] { 3, 9 }, Locked);
        Assert.Equal("皮肤5", Text("vendingRewardTxt"));
        Assert.Equal(500, Save.coinNum);

        Do("click rewardCloseBtn", "wait 0.5");
        // With no eligible skin left, the pull shows a toast and charges nothing.
        Assert.Contains("ShowToast(没有更多皮肤了)", Output("click vendingBtn", "wait 1"));
        Assert.Equal(new[] { 3, 9 }, Locked);
        Assert.Equal(500, Save.coinNum);

        // One coin below the 500 pull price.
        Save.coinNum = 499;
        Assert.True(Shakes("click vendingBtn", "vendingCoinTxt"));
        Assert.True(Shown("ShopPanel"));
        Do("click ShopPanel/videoBtn", "wait 1");
        Assert.Equal(Save.coinNum.ToString(), Text("vendingCoinTxt"));
        Assert.Equal(new[] { 3, 9 }, Locked);
    }

    [Fact]
    public void SettingsTogglesTurnMusicAndSoundOffAndThePanelSlidesAway()
    {
        MrAudioManager audio = MrAudioManager.Instance;
        Do("click settingBtn", "wait 0.5");

        // With sound on, toggling music plays the UI click and mutes the music source.
        Assert.Contains("PlayOneShot: AudioClip/UI", Output("toggle musicToggle"));
        Assert.False(audio.IsMusic);
        Assert.True(audio.musicSource.mute);

        Do("toggle audioToggle");
        Assert.False(audio.IsAudio);
        // With sound off, the same toggle makes no click and flips music back on.
        Assert.DoesNotContain("PlayOneShot", Output("toggle musicToggle"));
        Assert.True(audio.IsMusic);
        Assert.False(audio.musicSource.mute);

        Do("click mrSettingPanel/recttrans/closeBtn");
        // The panel stays shown right after close and hides after the slide finishes.
        Assert.True(Shown("mrSettingPanel"));
        Do("wait 0.5");
        Assert.False(Shown("mrSettingPanel"));
    }

    [Fact]
    public void LoadingOverlayFadesInLoadsWhenOpaqueThenFadesOutAndStarts()
    {
        PlayNormal(1);
        Shoot(1.8f, -3);
        GameObject before = Level;
        CanvasGroup overlay = MrUIManager.Instance.mrLoading.cg;
        Do("click ResultPanel/restartBtn");
        // Right after restart the overlay is still fading in.
        Assert.True(overlay.alpha < 1);

        float alphaAtLoad = -1;
        var texts = new List<string>();
        // Capped at 300 frames so a stuck overlay fails the test instead of looping forever.
        for (int frames = 0; Shown("LoadingPanel") && frames < 300; frames++)
        {
            Assert.False(MrGameController.isStart);
            // Records the overlay alpha on the first frame the level object changes. The check
            // after the loop requires it to be 1, so loading must wait until the overlay is fully
            // opaque.
            if (alphaAtLoad < 0 && Level != before)
            {
                alphaAtLoad = overlay.alpha;
            }
            texts.Add(Text("loadTxt"));
            Do("wait 0");
        }

        Assert.Equal(1, alphaAtLoad);
        Assert.Contains("正在加载...", texts);
        Assert.False(Shown("LoadingPanel"));
        Assert.True(MrGameController.isStart);
        Assert.Equal(1, MrGameController.currentLevelId);
    }

    [Fact]
    public void ChannelIsOppoOffAndroidAndTheApiToastsAndQuitsThroughTheJavaBridge()
    {
        MrMainPanel main = MrUIManager.Instance.mrMainPanel;
        GameObject promo = MrUIManager.Instance.mrResultPanel.channelPromos[0];
        Assert.True(main.oppoAdObjs1.activeSelf && main.oppoAdObjs2.activeSelf);

        PlayNormal(1);
        Shoot(1.8f, -3);
        Assert.True(promo.activeSelf);
        // The second tap on the triple-reward button yields the already-claimed toast, routed
        // through the Java-bridge call string.
        Assert.Contains("tj.APP.ExApi.ShowToast(你已领取)", Output("click tripleAdBtn", "click tripleAdBtn"));
        Assert.Contains("tj.APP.ExApi.Quit()", Output(VELMENEX.APP.Api.Quit));
    }
}
