// The start's scene: what the game's scene and prefabs would hold, each with just the children and components
// that the scripts look up or bind, named as the scripts name them, buttons wired to the scripts' handlers.
// Art is blank.
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every template and scene object from code. Templates are made first, while
/// Engine.MakingPrefabs is set, and are handed to scripts or registered under resource paths. The
/// scene roots are then added one by one. Each object gets only the names and components that the
/// game scripts look up.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Model indices run from 1 to 23, and each index is registered under two resource paths.
    /// </summary>
    public const int CarModels = 23;

    // Builds the prefabs and the scene and loads the scene: its objects wake, and frames may run.
    public static void Build()
    {
        // Everything built while this flag is set is a template. It is cleared before any root is
        // added to the scene.
        Engine.MakingPrefabs = true;
        // One car body, one tail and one revive effect are shared by both the AI and the player
        // car templates.
        GameObject carBody = CarBody();
        GameObject tail = Obj("Tail", null, typeof(ParticleSystem));
        GameObject reviveEffect = Obj("ReviveEF", null, typeof(ParticleSystem));
        for (int i = 1; i <= CarModels; i++)
        {
            // For i = 7 this registers "Prefab/Game/CarModel/GTACar_q7", a body with four wheels,
            // and "Prefab/Game/CarModel_7", a showcase with body, eyes and tail.
            Engine.RegisterResource("Prefab/Game/CarModel/GTACar_q" + i, Model("GTACar_q" + i, "Box001", "Car_Wheel_1", "Car_Wheel_2", "Car_Wheel_3", "Car_Wheel_4"));
            GameObject showcase = Model("CarModel_" + i, "Car_body", "Car_Eyes", "Car_Tail");
            // Car_body was just created by Model, so Find returns it. The glow under it starts
            // inactive.
            Obj("Car_Glow", showcase.transform.Find("Car_body")).SetActive(false);
            Engine.RegisterResource("Prefab/Game/CarModel_" + i, showcase);
        }
        Engine.RegisterResource("Prefab/Game/ReviveRange", Obj("ReviveRange", null));
        Engine.RegisterResource("Prefab/UI/ArenaList", ArenaList());
        Engine.RegisterResource("Prefab/UI/RewardAD", RewardAD());
        Engine.RegisterResource("Prefab/UI/ReviveTime", ReviveTime());
        Engine.RegisterResource("Prefab/UI/Item/ReportItem", ReportItem());

        GameObject aiCar = Car<AICar>("AICar", carBody, tail, reviveEffect);
        GameObject playerCar = Car<PlayerCar>("PlayerCar", carBody, tail, reviveEffect);
        PlayerCar player = playerCar.GetComponent<PlayerCar>();
        // The kill tip carries the TextMesh that Commands.Screen prints as "tip". It starts
        // hidden.
        player.killTipGameObject = Obj("KillTip", playerCar.transform, typeof(TextMesh));
        player.killTipGameObject.SetActive(false);
        player.arrowObj = Obj("Arrow", playerCar.transform);
        // Each level gives map size, ocean scale and AI count: Level1 is a 30 by 30 map with ocean
        // scale 6 and 7 AI spots.
        GameObject[] levels =
        {
            Level("Level1", new Vector3(30, 2, 30), 6, 7),
            Level("Level2", new Vector3(26, 2, 34), 8, 6),
            Level("Level3", new Vector3(34, 2, 26), 6, 8)
        };

        // This is the object whose active state Commands.InputOpen tests. It is also handed to the
        // HUD.
        GameObject eventSystem = Obj("EventSystem", null, typeof(EventSystem));
        GameObject camera = Obj("Main Camera", null, typeof(Camera));
        // The tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        GameObject victoryCamera = Obj("VictoryCamera", null, typeof(Camera));
        Obj("VictoryEF", victoryCamera.transform, typeof(ParticleSystem));
        // VictoryEF is found by name right after it is created under the victory camera.
        victoryCamera.AddComponent<VicotryCamera>().victoryEF = victoryCamera.transform.Find("VictoryEF").gameObject;
        // The victory camera starts inactive, and Screen reports its activeSelf as "victory
        // camera".
        victoryCamera.SetActive(false);

        // One object carries every manager. GameManager gets the level templates, both car
        // templates and the victory camera.
        GameObject managers = Obj("GameManager", null);
        GameManager game = managers.AddComponent<GameManager>();
        game.levelScenes = levels;
        game.aiCarPrefab = aiCar;
        game.playerCarPrefab = playerCar;
        game.victoryCm = victoryCamera;
        managers.AddComponent<SaveManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<PurchaseManager>();
        managers.AddComponent<LocalNotificationManager>();
        managers.AddComponent<GameCenterManager>();
        managers.AddComponent<FrameController>();

        GameObject ui = Obj("UIManager", null);
        UIManager uiManager = ui.AddComponent<UIManager>();
        // The pages are templates kept by UIManager. The pick-car panel, player event object and
        // HUD are scene objects added below.
        uiManager.waitingPrefab = WaitingPage();
        uiManager.readyingPrefab = ReadyingPage();
        uiManager.victoryPrefab = VictoryPage();
        uiManager.scorePrefab = ScorePage();
        uiManager.arenaScorePrefab = ArenaScorePage();
        uiManager.resultPrefab = ResultPage();
        uiManager.settingPrefab = SettingPage();
        uiManager.arenaResultPrefab = ArenaResultPage();
        uiManager.pickCarObj = PickCarPanel();
        uiManager.playerEventObj = Ui("PlayerEvent", null, typeof(PlayerEvent));
        uiManager.hud = Hud(eventSystem);
        GameObject debug = DebugPanel();

        GameObject shark = Obj("Shark", null);
        shark.AddComponent<SharkController>().tailPrefab = Obj("SharkTail", null, typeof(ParticleSystem));
        GameObject frog = Obj("Frog", null);
        FrogAnimation frogAnimation = frog.AddComponent<FrogAnimation>();
        frogAnimation.forgObj = Obj("FrogModel", frog.transform, typeof(Animator));
        frogAnimation.dropPrefab = Obj("Drop", null);
        Obj("bo", frogAnimation.dropPrefab.transform, typeof(ParticleSystem));
        Engine.MakingPrefabs = false;

        // Only these roots enter the scene, in this order. Pages, cars, levels and registered
        // resources stay templates.
        foreach (GameObject root in new[] { eventSystem, camera, victoryCamera, managers, ui, uiManager.pickCarObj, uiManager.playerEventObj, uiManager.hud, debug, shark, frog })
        {
            Engine.AddToScene(root);
        }
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // The GameObject constructor adds the listed components. SetParent with false keeps local
        // values, so positions set afterwards are relative to the parent.
        GameObject go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is put first so the object is a UI element, which is what Screen checks before
    /// listing it.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        Type[] all = new Type[types.Length + 1];
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        return Obj(name, parent, all);
    }

    static GameObject Text(string name, Transform parent, string text = "")
    {
        GameObject go = Ui(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    /// <summary>
    /// An Image and a Button. onClick gets a persistent listener when a handler is given, which is
    /// what Commands' click invokes. A non-null label adds a child "Text".
    /// </summary>
    static GameObject Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
        if (onClick != null) UnityEventTools.AddPersistentListener(go.GetComponent<Button>().onClick, onClick);
        if (label != null) Text("Text", go.transform, label);
        return go;
    }

    /// <summary>
    /// An InputField alone, with no text child. Commands' type sets its text directly.
    /// </summary>
    static GameObject Input(string name, Transform parent)
    {
        return Ui(name, parent, typeof(InputField));
    }

    /// <summary>
    /// An empty root with one empty child for each name.
    /// </summary>
    static GameObject Model(string name, params string[] parts)
    {
        GameObject model = Obj(name, null);
        foreach (string part in parts) Obj(part, model.transform);
        return model;
    }

    // ---- game objects ----

    static GameObject CarBody()
    {
        // The capsule lies along z (direction 2): 2.4 long, radius 0.7, centre raised 0.5. Exit is
        // a thin 0.2 by 1 by 0.2 trigger box carrying CarExit. The crown starts hidden.
        GameObject car = Obj("Car", null);
        GameObject body = Obj("Body", Obj("Collider", car.transform).transform, typeof(CapsuleCollider));
        CapsuleCollider capsule = body.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 0.5f, 0);
        capsule.radius = 0.7f;
        capsule.height = 2.4f;
        capsule.direction = 2;
        GameObject exit = Obj("Exit", car.transform, typeof(CarExit), typeof(BoxCollider));
        BoxCollider probe = exit.GetComponent<BoxCollider>();
        probe.isTrigger = true;
        probe.size = new Vector3(0.2f, 1, 0.2f);
        Obj("Car_Crown", car.transform).SetActive(false);
        return car;
    }

    static GameObject Car<T>(string name, GameObject carBody, GameObject tail, GameObject reviveEffect) where T : Car
    {
        // The root has a Rigidbody and the "Car" tag. The car script of type T gets the shared
        // body, tail and revive templates.
        GameObject root = Obj(name, null, typeof(Rigidbody));
        root.tag = "Car";
        T car = root.AddComponent<T>();
        car.carPrefab = carBody;
        car.tailPrefab = tail;
        car.revivePrefab = reviveEffect;
        return root;
    }

    // An island of the given size on an ocean; the AI spots ring the centre, the player starts in front.
    static GameObject Level(string name, Vector3 mapSize, float oceanScale, int aiCount)
    {
        GameObject level = Obj(name, null);
        GameObject spots = Obj("AiCars", level.transform);
        // For Level1 the radius is 0.3 × 30 = 9. Spot i sits at angle 360/7 × i, so AiCar0 is at
        // (0,0,9). The player starts at (0,0,−4.5) with zero rotation.
        float radius = Mathf.Min(mapSize.x, mapSize.z) * 0.3f;
        for (int i = 0; i < aiCount; i++)
        {
            float angle = 360f / aiCount * i * Mathf.Deg2Rad;
            Obj("AiCar" + i, spots.transform).transform.localPosition = new Vector3(radius * Mathf.Sin(angle), 0, radius * Mathf.Cos(angle));
        }
        Transform start = Obj("PlayerTemp", level.transform).transform;
        start.localPosition = new Vector3(0, 0, -radius * 0.5f);
        start.localRotation = Quaternion.Euler(0, 0, 0);
        // A trigger box of the map's size tagged "Map", with its centre lowered by half the height
        // so its top is at local y = 0. A height of 2 spans −2 to 0.
        GameObject map = Obj("Map", level.transform, typeof(BoxCollider), typeof(LocalNavMeshBuilder));
        map.tag = "Map";
        BoxCollider ground = map.GetComponent<BoxCollider>();
        ground.isTrigger = true;
        ground.size = mapSize;
        ground.center = new Vector3(0, -mapSize.y / 2, 0);
        // The 20 by 2 by 20 trigger is scaled by oceanScale in x and z, so Level1's ocean covers
        // 120 by 120 around a 30 by 30 map, 4 below it, tagged "OceanDie".
        GameObject ocean = Obj("Ocean", level.transform, typeof(BoxCollider));
        ocean.tag = "OceanDie";
        ocean.transform.localPosition = new Vector3(0, -4, 0);
        ocean.transform.localScale = new Vector3(oceanScale, 1, oceanScale);
        BoxCollider water = ocean.GetComponent<BoxCollider>();
        water.isTrigger = true;
        water.size = new Vector3(20, 2, 20);
        return level;
    }

    // ---- pages (prefabs) ----

    static GameObject WaitingPage()
    {
        GameObject page = Ui("WaitingUI", null);
        WaitingUI w = page.AddComponent<WaitingUI>();
        Transform t = page.transform;
        // Only arenaBtn and pickCarBtn get listeners here. playBtn, removeAdBtn, setBtn and the
        // skin buttons are only handed to WaitingUI.
        w.playBtn = Button("playBtn", t);
        w.removeAdBtn = Button("removeAdBtn", t);
        w.setBtn = Button("setBtn", t);
        w.levelBox = Ui("levelBox", t);
        w.levelText = Text("levelText", w.levelBox.transform);
        w.levelImage = Ui("levelImage", w.levelBox.transform, typeof(Image));
        w.nameInput = Input("nameInput", t);
        w.bottomPannel = Ui("bottomPannel", t).transform;
        w.arenaObj = Button("arenaBtn", t, w.ArenaPlayAction);
        w.coinBox = Ui("coinBox", t);
        // The coin box sits at local (300, 800, 0).
        w.coinBox.transform.localPosition = new Vector3(300, 800, 0);
        w.coinObj = Text("coin", w.coinBox.transform);
        w.skinLeftBtn = Button("skinLeftBtn", t);
        w.skinRightBtn = Button("skinRightBtn", t);
        w.animationCoinBox = Ui("animationCoinBox", t);
        w.animationCoin = Text("animationCoin", w.animationCoinBox.transform);
        // The animated coin box starts hidden.
        w.animationCoinBox.SetActive(false);
        Button("pickCarBtn", t, w.PickCar);
        return page;
    }

    static GameObject ReadyingPage()
    {
        GameObject page = Ui("ReadyingUI", null);
        ReadyingUI r = page.AddComponent<ReadyingUI>();
        // The countdown text also carries an Outline.
        r.textObj = Ui("textObj", page.transform, typeof(Text), typeof(Outline));
        r.bottomPannel = Ui("bottomPannel", page.transform).transform;
        return page;
    }

    static GameObject VictoryPage()
    {
        GameObject page = Ui("VictoryUI", null);
        page.AddComponent<VictoryUI>().victoryTipGameObject = Text("victoryTip", page.transform);
        return page;
    }

    static GameObject ScorePage()
    {
        GameObject page = Ui("ScoreUI", null);
        ScoreUI s = page.AddComponent<ScoreUI>();
        // The life and time texts each sit inside their own box, which ScoreUI holds separately
        // from the text.
        s.scoreGameObject = Text("kill", page.transform);
        s.lifeGameBoxObject = Ui("lifeBox", page.transform);
        s.lifeGameObject = Text("life", s.lifeGameBoxObject.transform);
        s.timeStringObject = Ui("timeBox", page.transform);
        s.timeObject = Text("time", s.timeStringObject.transform);
        return page;
    }

    static GameObject ArenaScorePage()
    {
        GameObject page = Ui("ArenaScoreUI", null);
        ArenaScoreUI a = page.AddComponent<ArenaScoreUI>();
        a.timeObj = Text("time", page.transform);
        a.lifeObj = Text("life", page.transform);
        // Four rows named top1, top2, top3 and topSelf, each an Image with "Name" and "Kill"
        // texts, assigned in that order.
        GameObject[] rows = new GameObject[4];
        string[] names = { "top1", "top2", "top3", "topSelf" };
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = Ui(names[i], page.transform, typeof(Image));
            Text("Name", rows[i].transform);
            Text("Kill", rows[i].transform);
        }
        a.top1Obj = rows[0];
        a.top2Obj = rows[1];
        a.top3Obj = rows[2];
        a.topSelfObj = rows[3];
        return page;
    }

    static GameObject ResultPage()
    {
        GameObject page = Ui("ResultUI", null);
        ResultUI r = page.AddComponent<ResultUI>();
        Transform t = page.transform;
        r.continueBtn = Button("continueBtn", t, r.ContinueAction);
        r.rewardAdBtn = Button("rewardAdBtn", t, r.RewardAction);
        // removeAdBtn is wired to RemoveAdsAction but not stored on ResultUI.
        Button("removeAdBtn", t, r.RemoveAdsAction);
        r.rankText = Text("rank", t);
        r.killText = Text("kill", t);
        r.killerText = Text("killer", t);
        r.scorePannel = Ui("scorePannel", t);
        r.scrollContent = Ui("scrollContent", r.scorePannel.transform);
        r.bottomPannel = Ui("bottomPannel", t).transform;
        // The coin field is a Text object named "coin".
        r.iconObj = Text("coin", t);
        return page;
    }

    static GameObject ArenaResultPage()
    {
        GameObject page = Ui("ArenaResult", null);
        ArenaResult r = page.AddComponent<ArenaResult>();
        // Every part of this page sits under "pannel", and scrollContent carries a
        // GridLayoutGroup.
        r.pannelObj = Ui("pannel", page.transform);
        Transform t = r.pannelObj.transform;
        r.scrollContent = Ui("scrollContent", t, typeof(GridLayoutGroup));
        r.killerObj = Text("killer", t);
        r.continueBtn = Button("continueBtn", t, r.ContinueAction);
        r.rewardAdBtn = Button("rewardAdBtn", t, r.RewardAction);
        Button("removeAdBtn", t, r.RemoveAdsAction);
        r.iconObj = Text("coin", t);
        return page;
    }

    static GameObject SettingPage()
    {
        GameObject page = Ui("SettingUI", null);
        SettingUI s = page.AddComponent<SettingUI>();
        s.shakeGameObject = Button("shakeBtn", page.transform, s.ChangeShakeAction);
        // Two blank sprites, named shake_off and shake_on, in that order. Screen prints the sprite
        // name an Image shows.
        s.shakeImages = new[] { new Sprite { name = "shake_off" }, new Sprite { name = "shake_on" } };
        s.leaderboardGameObject = Button("leaderboardBtn", page.transform, s.LeaderboardAction);
        Button("restoreBtn", page.transform, s.RestoreAction);
        return page;
    }

    static GameObject ArenaList()
    {
        GameObject page = Ui("ArenaList", null);
        ArenaListUI a = page.AddComponent<ArenaListUI>();
        // Both buttons are wired to ArenaListUI and stored nowhere.
        Button("closeBtn", page.transform, a.ArenaCloseAction);
        Button("timeLimitBtn", page.transform, a.ArenaTimeLimitAction);
        return page;
    }

    static GameObject RewardAD()
    {
        GameObject page = Ui("RewardAD", null);
        RewardADUI r = page.AddComponent<RewardADUI>();
        // Only the watch button is kept on RewardADUI. No and close are wired but not stored.
        r.watchBtn = Button("watchBtn", page.transform, r.YesAction);
        Button("noBtn", page.transform, r.NoAction);
        Button("closeBtn", page.transform, r.CloseAction);
        return page;
    }

    static GameObject ReviveTime()
    {
        GameObject page = Ui("ReviveTime", null);
        ReviveTimeUI r = page.AddComponent<ReviveTimeUI>();
        r.timeObj = Text("time", page.transform);
        r.killerObj = Text("killer", page.transform);
        return page;
    }

    static GameObject ReportItem()
    {
        // A row template with Country and Bg images and Name, Rank and Killed texts, registered at
        // "Prefab/UI/Item/ReportItem".
        GameObject row = Ui("ReportItem", null);
        Ui("Country", row.transform, typeof(Image));
        Text("Name", row.transform);
        Text("Rank", row.transform);
        Text("Killed", row.transform);
        Ui("Bg", row.transform, typeof(Image));
        return row;
    }

    // ---- scene panels ----

    static GameObject PickCarPanel()
    {
        GameObject panel = Ui("PickCar", null);
        PickCarUI p = panel.AddComponent<PickCarUI>();
        Transform t = panel.transform;
        p.carContentObj = Obj("carContent", t);
        // dragArea carries an Image and a Selectable, and no script field refers to it.
        Ui("dragArea", t, typeof(Image), typeof(Selectable));
        p.unlockObj = Button("unlockBtn", t, p.UnlockAction);
        p.unlockIconObj = Ui("unlockIcon", p.unlockObj.transform, typeof(Image));
        p.unlockTextObj = Text("unlockText", p.unlockObj.transform);
        p.leftBtnObj = Button("leftBtn", t, p.LeftAction);
        p.rightBtnObj = Button("rightBtn", t, p.RightAction);
        p.playerCoinObj = Text("coin", t);
        p.detailObj = Text("detail", t);
        // The pick-car panel is added to the scene inactive.
        panel.SetActive(false);
        return panel;
    }

    static GameObject Hud(GameObject eventSystem)
    {
        GameObject hud = Ui("HUD", null);
        HUDUI h = hud.AddComponent<HUDUI>();
        Transform t = hud.transform;
        // The HUD holds the same EventSystem object that Commands checks to decide whether input
        // is open.
        h.eventsystem = eventSystem;
        h.progressObj = Ui("progress", t);
        // The waiting, success and fail texts get fixed words, which Screen prints as they are.
        h.waitingObj = Text("waiting", t, "Loading");
        h.successObj = Text("success", t, "Success");
        h.failObj = Text("fail", t, "Failed");
        h.alertObj = Ui("alert", t);
        h.alertContentObj = Text("alertContent", h.alertObj.transform);
        Button("okBtn", h.alertObj.transform, h.AlertOKAction, "OK");
        // The HUD is added to the scene inactive.
        hud.SetActive(false);
        return hud;
    }

    static GameObject DebugPanel()
    {
        GameObject panel = Ui("DebugGM", null);
        DebugGMUI d = panel.AddComponent<DebugGMUI>();
        Transform t = panel.transform;
        Button("openDebugBtn", t, d.OpenDebug);
        // The empty string is a non-null label, so this button still gets a child "Text" holding
        // "".
        d.removeAdBtn = Button("debugRemoveAdBtn", t, d.RemoveAdsAction, string.Empty);
        d.itemsObj = Ui("items", t);
        Transform items = d.itemsObj.transform;
        d.levelTipObj = Text("levelTip", items);
        d.levelObj = Input("levelInput", items);
        Button("levelBtn", items, d.LevelChangeAction);
        d.playerLevelObj = Input("playerLevelInput", items);
        Button("playerLevelBtn", items, d.PlayerLevelChangeAction);
        d.coinObj = Input("coinInput", items);
        Button("coinBtn", items, d.PlayerCoinAction);
        d.proxyObj = Input("proxyInput", items);
        Button("proxyBtn", items, d.SetProxyAddress);
        Button("deleteBtn", items, d.DeleteAllData);
        Button("victoryBtn", items, d.VictoryAction);
        // The debug items start hidden. openDebugBtn, wired to OpenDebug, stays visible.
        d.itemsObj.SetActive(false);
        return panel;
    }
}
