/*
 * Assembles the whole game scene in code before the first frame runs. Build works top-down: the
 * camera and event system, then an inactive prefab root whose audio clips and destroy effect are
 * registered as resources, then the controller, audio manager, ad manager and canvas. Objects
 * whose scripts read their fields when they wake are kept inactive until those fields are set, and
 * the controller and audio manager are switched on before the canvas. One type-to-component map
 * goes to every Fill call for the scene, while ListPanel, BuildMainPanel and WireResultPanel add
 * the nested children and button listeners each panel needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code: camera, event system, controller with the level prefabs, audio, ads and the
/// canvas with every panel, its buttons wired as the scene wires them.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Each path is registered below with an empty clip named after it, so MrAudioManager's
    /// Resources.Load calls by these paths have a clip to return.
    /// </summary>
    static readonly string[] AudioPaths = { "AudioClip/UI", "AudioClip/coin", "AudioClip/bomb", "AudioClip/反弹音效", "AudioClip/手榴弹" };

    public static void Build()
    {
        // The camera sits at z = -10 looking at the z = 0 plane where the levels lie; Program's
        // mouse command finds it through Camera.main, which relies on the MainCamera tag.
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(EventSystem));

        // Prefabs and Resources assets sit under an inactive root, so only their copies wake.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        foreach (string path in AudioPaths)
        {
            EngineHost.RegisterResource(path, new AudioClip { name = path });
        }
        // The destroy particle effect is made under the inactive prefab root and is reachable by
        // the resource path "Effect/DestroyPs".
        EngineHost.RegisterResource("Effect/DestroyPs", Builder.Child(prefabs.transform, "DestroyPs", typeof(ParticleSystem)));

        // The same map goes to every Fill call in the scene except the level items, which each get
        // their own empty map.
        var shared = new Dictionary<Type, Component>();
        GameObject controllerObj = new GameObject("GameController");
        // Kept inactive so AddComponent does not run Awake yet; Awake reads the chapter counts to
        // build a new save, so the level arrays must be in place first.
        controllerObj.SetActive(false);
        MrGameController controller = controllerObj.AddComponent<MrGameController>();
        // Fills LevelObjs, grenadeLevelObjs and the two shot-count arrays from the prefabs built
        // under the inactive root.
        Levels.Build(controller, prefabs.transform);
        Builder.Fill<MrGameController>(controllerObj, shared);
        // MrGameController.Awake runs here, loading or creating the save and setting Instance
        // before any panel is built.
        controllerObj.SetActive(true);

        GameObject audio = new GameObject("AudioManager");
        // Inactive for the same reason as the controller: its Awake publishes Instance only once
        // the filled sources are in place.
        audio.SetActive(false);
        Builder.Fill<MrAudioManager>(audio, shared);
        audio.SetActive(true);
        // Added active at once; its Awake only publishes Instance.
        new GameObject("AdManager", typeof(MrAdManager));

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // The canvas stays inactive until every panel under it exists and is filled.
        canvas.SetActive(false);
        GameObject bg = Builder.Child(canvas.transform, "Background", typeof(RectTransform));
        MrBgController bgController = bg.AddComponent<MrBgController>();
        bgController.canvas = (RectTransform)canvas.transform;
        // BgTarget is made with no parent at y = -4, outside the canvas.
        bgController.targetTrans = Builder.Child(null, "BgTarget", new Vector2(0, -4)).transform;
        Builder.Fill<MrBgController>(bg, shared);

        // Panels that show over the others sit on the canvas; the rest are made inside the panel that names them.
        Builder.Fill<MrShopPanel>(Panel(canvas.transform, "ShopPanel"), shared);
        // MainPanel is made with Builder.Child rather than Panel, so unlike the other top-level
        // panels it stays active and is what the canvas shows once switched on.
        BuildMainPanel(Builder.Child(canvas.transform, "MainPanel", typeof(RectTransform)), controller, shared);
        Builder.Fill<MrLoading>(Panel(canvas.transform, "LoadingPanel"), shared);
        Builder.Fill<MrUnLockPanel>(Panel(canvas.transform, "UnLockPanel"), shared);
        MrGamePanel game = Builder.Fill<MrGamePanel>(Panel(canvas.transform, "GamePanel"), shared);
        // Moving the chapter text under chapterObj means hiding chapterObj hides it too; passing
        // false keeps its local position.
        game.chapterTxt.transform.SetParent(game.chapterObj.transform, false);
        game.chapterObj.SetActive(false);
        game.skipPanel.gameObject.SetActive(false);
        WireResultPanel(Builder.Fill<MrResultPanel>(Panel(canvas.transform, "ResultPanel"), shared));
        // The UI manager is filled on the canvas only after every panel exists beneath it.
        Builder.Fill<MrUIManager>(canvas, shared);
        // Switching the canvas on wakes the background controller, main panel and UI manager,
        // while the panels made by Panel stay asleep until shown.
        canvas.SetActive(true);
    }

    /// <summary>
    /// Every panel made here starts inactive.
    /// </summary>
    static GameObject Panel(Transform parent, string name)
    {
        GameObject panel = Builder.Child(parent, name, typeof(RectTransform));
        panel.SetActive(false);
        return panel;
    }

    static void BuildMainPanel(GameObject mainObj, MrGameController controller, Dictionary<Type, Component> shared)
    {
        // Chapter counts come from the controller: 5 chapters of 16 give 80 normal level items,
        // matching the 80 normal prefabs; 2 of 12 give 24 grenade items; 5 of 3 give 15 task
        // items.
        ListPanel<MrNorListPanel>(mainObj, "mrNorListPanel", GameModel.normal, controller.totalChapterNum, 16, shared);
        ListPanel<MrGrenadeListPanel>(mainObj, "mrGrenadeListPanel", GameModel.grenade, controller.grenadeChapterNum, 12, shared);
        ListPanel<MrTaskListPanel>(mainObj, "mrTaskListPanel", GameModel.task, controller.taskChapterNum, 3, shared);

        MrSettingPanel setting = Builder.Fill<MrSettingPanel>(Panel(mainObj.transform, "mrSettingPanel"), shared);
        Toggle music = Builder.Child(setting.recttrans, "musicToggle", typeof(RectTransform)).AddComponent<Toggle>();
        // The listener ignores the new bool and passes the toggle itself, so the handler reads
        // isOn from it.
        music.onValueChanged.AddListener(on => setting.MusicBtnClick(music));
        Toggle sound = Builder.Child(setting.recttrans, "audioToggle", typeof(RectTransform)).AddComponent<Toggle>();
        sound.onValueChanged.AddListener(on => setting.AudioBtnClick(sound));
        Builder.AddButton(setting.recttrans, "closeBtn", setting.CloseBtnClick);

        MrSkinPanel skin = Builder.Fill<MrSkinPanel>(Panel(mainObj.transform, "mrSkinPanel"), shared);
        // Fourteen skin names built from a fixed prefix and the index 0 to 13.
        skin.skinsName = new string[14];
        for (int i = 0; i < 14; i++)
        {
            skin.skinsName[i] = "皮肤" + i;
        }
        // The three unlock children are added in order, so GetChild(0) and GetChild(1) below are
        // unLock0 and unLock1 when unLockTrans has no earlier children.
        for (int i = 0; i < 3; i++)
        {
            Builder.Child(skin.unLockTrans, "unLock" + i, typeof(RectTransform));
        }
        // The unlock view's first child shows the price and the buy button, its second unBuyTxt.
        skin.buyBtn.transform.SetParent(skin.unLockTrans.GetChild(0), false);
        skin.priceTxt.transform.SetParent(skin.unLockTrans.GetChild(0), false);
        skin.unBuyTxt.transform.SetParent(skin.unLockTrans.GetChild(1), false);
        // Program's scroll command moves the content of the first active ScrollRect, which is this
        // contentRect while the skin panel is open.
        skin.scrollRect.content = skin.contentRect;
        // The scroll position passed in is ignored; the handler is called with no arguments.
        skin.scrollRect.onValueChanged.AddListener(v => skin.ScrollValueChangeClick());
        skin.addBtn.onClick.AddListener(skin.AddCoinBtnClick);
        skin.vendAddBtn.onClick.AddListener(skin.VendingAddCoinBtnClick);
        // Kinematic, so the body is not pulled by gravity and moves only when code moves it.
        skin.getRigid.bodyType = RigidbodyType2D.Kinematic;
        // The vending parts go under vendingRecttran so hiding that rect hides all of them
        // together.
        foreach (Component part in new Component[] { skin.vendingBtn, skin.vendingCoinTxt, skin.vendAddBtn, skin.mechineRigid, skin.getRigid, skin.vendingImg })
        {
            part.transform.SetParent(skin.vendingRecttran, false);
        }
        foreach (Component part in new Component[] { skin.vendingRewardRecttrans, skin.vendingRewardImg, skin.vendingRewardTxt })
        {
            part.transform.SetParent(skin.vendingImg.transform, false);
        }
        Builder.AddButton(skin.transform, "vendingMachineBtn", skin.VendingMechineBtnClick);
        Builder.AddButton(skin.vendingRecttran, "vendingCloseBtn", skin.VendingCloseBtnClick);
        Builder.AddButton(skin.vendingImg.transform, "rewardCloseBtn", skin.VendingRewardCloseBtnClick);
        // Hidden only after its children and buttons are attached, so the whole machine and the
        // reward view start out of sight.
        skin.vendingRecttran.gameObject.SetActive(false);
        skin.vendingImg.gameObject.SetActive(false);

        MrMainPanel main = Builder.Fill<MrMainPanel>(mainObj, shared);
        // The grenade and task list buttons start non-interactable, so Program's click reports
        // them as locked.
        main.greListBtn.interactable = false;
        main.taskListBtn.interactable = false;
        foreach (GameObject obj in new[] { main.grenadeStarObj, main.taskStarObj, main.grenadeNewObj, main.taskNewObj, main.stroyMode, main.oppoAdObjs1, main.oppoAdObjs2, main.channelPromos[0] })
        {
            obj.SetActive(false);
        }
        main.addBtn.onClick.AddListener(main.AddCoinBtnClick);
        main.storyBtn.onClick.AddListener(main.OpenStoryMode);
        Builder.AddButton(mainObj.transform, "playBtn", main.PlayBtnClick);
        Builder.AddButton(mainObj.transform, "moreGameBtn", main.MoreGame);
    }

    /// <summary>
    /// A level list: one chapter panel a chapter, each with its level items named by level number.
    /// </summary>
    static void ListPanel<T>(GameObject mainObj, string name, GameModel model, int chapterNum, int levelsPerChapter, Dictionary<Type, Component> shared) where T : MrNorListPanel
    {
        // The list panel is created inactive and its component added first, so chapterPanels can
        // be set before Fill runs.
        GameObject panelObj = Panel(mainObj.transform, name);
        T panel = panelObj.AddComponent<T>();
        panel.chapterPanels = new MrChapterPanel[chapterNum];
        for (int c = 0; c < chapterNum; c++)
        {
            // Chapters are numbered from 1 in both the object name and chapterId.
            MrChapterPanel chapter = Builder.Child(panelObj.transform, "Chapter" + (c + 1), typeof(RectTransform)).AddComponent<MrChapterPanel>();
            chapter.chapterId = c + 1;
            chapter.gamemodel = model;
            chapter.mrLevelItems = new MrLevelItem[levelsPerChapter];
            for (int i = 0; i < levelsPerChapter; i++)
            {
                // Level numbers run on across chapters: with 16 levels per chapter, c = 1 and i =
                // 0 give Level17.
                GameObject item = Builder.Child(chapter.transform, "Level" + (c * levelsPerChapter + i + 1), typeof(RectTransform));
                // Each level item gets a fresh empty map, so nothing one item registers reaches
                // another.
                chapter.mrLevelItems[i] = Builder.Fill<MrLevelItem>(item, new Dictionary<Type, Component>());
            }
            panel.chapterPanels[c] = chapter;
        }
        // Filled last, after chapterPanels holds every chapter.
        Builder.Fill<T>(panelObj, shared);
    }

    static void WireResultPanel(MrResultPanel result)
    {
        // nextBtnRect and nextBtn2 both get a new Button that calls the same next-level handler.
        result.nextBtnRect.gameObject.AddComponent<Button>().onClick.AddListener(result.NextLevelBtnClick);
        result.nextBtn2.AddComponent<Button>().onClick.AddListener(result.NextLevelBtnClick);
        result.adBtn2.AddComponent<Button>().onClick.AddListener(result.VideoBtnClickTwo);
        result.restartBtn.onClick.AddListener(result.RestartBtnClick);
        result.closeBtn.onClick.AddListener(result.CloseBtnClick);
        result.tripleAdBtn.onClick.AddListener(result.TripleBtnClick);
        result.addBtn.onClick.AddListener(result.AddCoinBtnClick);
        // The tip buttons are added before tipPanel is hidden, so they start hidden with it.
        Builder.AddButton(result.tipPanel.transform, "tipBtn", result.TipBtnClick);
        Builder.AddButton(result.tipPanel.transform, "tipCloseBtn", result.CloseTipPanel);
        result.tipPanel.SetActive(false);
        foreach (Component part in new Component[] { result.modelTipTxt, result.grenadeImg, result.taskImg })
        {
            part.transform.SetParent(result.tipObj.transform, false);
        }
        // The second next and ad buttons start hidden; only their listeners are wired here.
        result.nextBtn2.SetActive(false);
        result.adBtn2.SetActive(false);
        result.channelPromos[0].SetActive(false);
    }
}
