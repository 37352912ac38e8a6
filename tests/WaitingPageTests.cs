/*
 * Drives the waiting screen through text commands and checks what the game saves and shows: the
 * name, the car carousel and its unlock rules, settings, ad removal, the debug panel, self-closing
 * HUDs and the result video. Each test starts from a built scene and reaches its state by Do
 * lines, whose waits let animations and timers finish. Calling Start again rebuilds the scene on
 * the same saved data, which is how persistence is checked.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class WaitingPageTests : StartTest
{
    /// <summary>
    /// A button counts as on when its Button component is enabled.
    /// </summary>
    static bool On(string button)
    {
        return Find(button).GetComponent<Button>().enabled;
    }

    static string Sprite(string image)
    {
        // Compares by the sprite's asset name; an image with no sprite would throw here.
        return Find(image).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void TypedNameIsKeptAndShownAfterARestart()
    {
        Do("type nameInput Ann Lee");
        Assert.Equal("Ann Lee", SaveManager.Instance.playerName);
        Start();
        Assert.Contains("nameInput: [input \"Ann Lee\"]", Commands.Screen());
    }

    [Fact]
    public void PickCarScrollsUnlocksBySpendingOrVideoAndSelects()
    {
        Do("wait 1", "click pickCarBtn");
        Assert.Null(Find("WaitingUI"));
        // Model ids left to right; the current car reads Selected and its button is off.
        Assert.Equal(new[] { 22, 17, 1, 11, 12 }, Find("carContent").GetComponentsInChildrenNames());
        Assert.Equal("Selected", TextOf("unlockText"));
        Assert.False(On("unlockBtn"));

        // Each move waits 0.7 s for the carousel to settle before its text is read.
        Do("click rightBtn", "wait 0.7");
        Assert.Equal("Select", TextOf("unlockText"));
        Do("drag dragArea 700 900 300 900", "wait 0.7", "click rightBtn", "wait 0.7", "click rightBtn", "wait 0.7");
        // Car 2 unlocks by a reward video: Free with the play icon.
        Assert.Equal("Free", TextOf("unlockText"));
        Assert.Equal("play_icon", Sprite("unlockIcon"));
        Assert.True(On("unlockBtn"));
        // Within 1.5 s the video ends, car 2 is saved as unlocked and chosen, and its model is put
        // under the player car.
        Do("click unlockBtn", "wait 1.5");
        Assert.Equal(2, SaveManager.Instance.playerCarID);
        Assert.Contains("2", SaveManager.Instance.playerUnlockCar.Split(','));
        Assert.Equal("Selected", TextOf("unlockText"));
        Assert.NotNull(Player.transform.Find("Car(Clone)/GTACar_q2(Clone)"));

        SaveManager.Instance.SaveCoinCount(1200);
        // Tapping the panel closes it; reopened, the carousel keeps its place, so one step right
        // reaches car 5 at 1000 coins.
        Do("tap PickCar", "click pickCarBtn", "click rightBtn", "wait 0.7");
        Assert.Equal("1000", TextOf("unlockText"));
        Assert.Equal("jinbi", Sprite("unlockIcon"));
        Do("click unlockBtn");
        // The unlock spends the price, 1200 - 1000 = 200 coins, and selects car 5.
        Assert.Equal(200, SaveManager.Instance.coinCount);
        Assert.Equal(5, SaveManager.Instance.playerCarID);

        Do("click leftBtn", "wait 0.7", "click leftBtn", "wait 0.7");
        // Two steps left from car 5 pass car 2 and land on car 13, already unlocked.
        Assert.Equal("Select", TextOf("unlockText"));
        Do("click unlockBtn");
        Assert.Equal(13, SaveManager.Instance.playerCarID);
        Assert.Null(Find("PickCar"));
        Assert.NotNull(Find("WaitingUI"));
        Assert.NotNull(Find("PlayerEvent"));
    }

    [Fact]
    public void UnlockButtonFollowsCoinsRankVideoAndWhatIsUnlocked()
    {
        // After car 13 come car 2 (a video), car 5 (1000 coins) and car 9 (the rank Silver 5, 6). The
        // carousel keeps its place when it is opened again, and shows the state anew.
        SaveManager.Instance.SavePlayerCarID(13);
        SaveManager.Instance.SaveCoinCount(999);
        Do("wait 1", "click pickCarBtn", "click rightBtn", "wait 0.7");
        Assert.Equal("Free", TextOf("unlockText"));
        Assert.True(On("unlockBtn"));
        AdsManager.Instance.ShowRewardVideo();
        Do("tap PickCar", "click pickCarBtn");
        // Playing a video directly leaves none ready, so Free is off until 2.5 s later.
        Assert.False(On("unlockBtn"));
        Do("wait 2.5", "tap PickCar", "click pickCarBtn");
        Assert.True(On("unlockBtn"));

        Do("click rightBtn", "wait 0.7");
        Assert.Equal("1000", TextOf("unlockText"));
        // 999 coins are one short of 1000; exactly 1000 turns the button on.
        Assert.False(On("unlockBtn"));
        SaveManager.Instance.SaveCoinCount(1000);
        Do("tap PickCar", "click pickCarBtn");
        Assert.True(On("unlockBtn"));
        SaveManager.Instance.SavePlayerUnlockCar(",5");
        Do("tap PickCar", "click pickCarBtn");
        Assert.Equal("Select", TextOf("unlockText"));

        Do("click rightBtn", "wait 0.7");
        // Car 9 asks for the rank Silver 5, which the rank table gives for level 6; level 6 itself
        // meets it.
        Assert.Equal("Silver 5", TextOf("unlockText"));
        Assert.Equal("ranklevel_2", Sprite("unlockIcon"));
        Assert.False(On("unlockBtn"));
        SaveManager.Instance.SavePlayerLevel(6);
        Do("tap PickCar", "click pickCarBtn");
        Assert.Equal("Select", TextOf("unlockText"));
    }

    [Fact]
    public void SettingsKeepVibrationAndBumpsVibrateOnlyWhenOn()
    {
        Do("click setBtn");
        Assert.Equal("shake_on", Sprite("shakeBtn"));
        Assert.Null(Find("leaderboardBtn"));
        Do("click restoreBtn", "click shakeBtn");
        Assert.True(SaveManager.Instance.disableShake);
        Assert.Equal("shake_off", Sprite("shakeBtn"));
        Do("tap SettingUI");
        // Destroy takes effect at the end of a frame, so one short step is needed before the panel
        // is gone.
        Engine.Step(0.02f);
        Assert.Null(Find("SettingUI"));

        Start();
        Assert.True(SaveManager.Instance.disableShake);
        // With shake off a bump logs no vibration; switched on again it logs one of 100 ms.
        BumpThePlayer();
        Assert.False(Logged("NativeBridge: vibrate"));
        Do("click setBtn", "click shakeBtn", "tap SettingUI");
        BumpThePlayer();
        Assert.True(Logged("NativeBridge: vibrate 100 ms"));
        Assert.Empty(Engine.Exceptions);
    }

    static void BumpThePlayer()
    {
        // Puts an AI car 2 units ahead of the player so they collide within 0.1 s; the destroy
        // needs another run to take effect.
        GameObject other = Object.Instantiate(GameManager.Instance.aiCarPrefab);
        other.transform.position = Player.transform.position + new Vector3(0, 0, 2);
        Engine.Run(0.1f);
        Object.Destroy(other);
        Engine.Run(0.1f);
    }

    [Fact]
    public void RemoveAdsFailsUnpaidAndOnlyATestPaysIt()
    {
        // The ad config request is settled first, answered or timed out.
        UntilAdConfig();
        Do("click removeAdBtn");
        Assert.NotNull(Find("HUD/waiting"));
        Do("click setBtn");
        // While the waiting HUD is up, the settings click is dropped and reported in the command
        // output.
        Assert.Contains("input dropped", output.ToString());
        Do("wait 0.6");
        // With no network the purchase fails after about 0.6 s; the fail HUD closes itself 1.3 s
        // later.
        Assert.NotNull(Find("HUD/fail"));
        Do("wait 1.3");
        Assert.Null(Find("HUD"));
        Assert.False(PurchaseManager.isNoAds);

        PurchaseManager purchases = GameManager.Instance.GetComponent<PurchaseManager>();
        // A No_Ads purchase handed straight to ProcessPurchase marks the game as paid, saves noads
        // as true, removes the button and hides the banner.
        purchases.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("No_Ads", "No_Ads", ProductType.NonConsumable))));
        Engine.Step(0.02f);
        Assert.True(PurchaseManager.isNoAds);
        Assert.Equal("true", PlayerPrefs.GetString("noads"));
        Assert.Null(Find("removeAdBtn"));
        Assert.True(Logged("MoPub stand-in: banner hidden"));
        Assert.NotNull(Find("HUD/success"));
        Do("wait 1.3");
        Assert.Null(Find("HUD"));
        Start();
        Assert.True(PurchaseManager.isNoAds);
    }

    [Fact]
    public void DebugPanelChangesLevelsCoinsAndAdsAndSkipsEmptyInput()
    {
        Do("click openDebugBtn");
        Assert.Contains("levelInput: [input \"0\"]", Commands.Screen());
        Assert.Equal("地图编号(0~2)", TextOf("levelTip"));
        Do("type coinInput 500", "click coinBtn", "wait 0.1");
        Assert.Equal("500", TextOf("WaitingUI/coinBox/coin"));
        Do("click openDebugBtn", "type playerLevelInput 11", "click playerLevelBtn", "wait 0.1");
        Assert.Equal("Gold 5", TextOf("levelText"));
        Do("click openDebugBtn", "type levelInput 2", "click levelBtn", "wait 0.1");
        Assert.NotNull(Find("Level3(Clone)"));
        // An empty level input is skipped: the saved map index stays 2.
        Do("click openDebugBtn", "type levelInput", "click levelBtn");
        Assert.Equal(2, SaveManager.Instance.scenesIndex);
        Assert.Null(Find("items"));

        Do("click debugRemoveAdBtn", "wait 0.1");
        Assert.True(PurchaseManager.isNoAds);
        Assert.Equal("已付费", TextOf("debugRemoveAdBtn/Text"));
        Do("click openDebugBtn", "type proxyInput 127.0.0.1:9", "click proxyBtn");
        Assert.Equal("127.0.0.1:9", SaveManager.Instance.debugProxyAddress);

        // The victory button forces a win; the state reaches Victory within 5 s and Result within
        // 4 s more.
        Do("click playBtn", "wait 3.1", "click openDebugBtn", "click victoryBtn");
        Assert.True(RunUntil(GameState.GameStateVictory, 5));
        Assert.True(RunUntil(GameState.GameStateResult, 4));
        // After a round the debug reload still leaves one game loop: the next win is one level up.
        Do("click continueBtn", "wait 0.1", "click openDebugBtn", "type levelInput 1", "click levelBtn", "wait 1");
        Assert.True(Vector3.Distance(new Vector3(0, 0, -3.9f), Player.transform.position) < 0.01f);
        Do("click playBtn", "wait 4");
        Assert.Equal(GameState.GameStatePlaying, GameManager.Instance.gameState);
        // One level root remains, so the reload replaced the old level rather than adding one.
        Assert.Single(Engine.SceneRoots, r => r.name.StartsWith("Level"));
        // A reload during play stops that round too: only the rounds played out report GameFinish.
        Do("click openDebugBtn", "type levelInput 1", "click levelBtn", "wait 1", "click playBtn", "wait 4");
        Do("click openDebugBtn", "click victoryBtn");
        Assert.True(RunUntil(GameState.GameStateResult, 9));
        // Level 11 plus two wins gives 13, with two GameFinish reports, one per round played out.
        Assert.Equal(13, SaveManager.Instance.playerLevel);
        lock (logs) Assert.Equal(2, logs.FindAll(l => l.StartsWith("AppsFlyer: GameFinish")).Count);

        Do("click openDebugBtn", "click deleteBtn");
        // Delete clears the saved keys; after a restart coins and player level are back at 0 and
        // 1.
        Assert.False(PlayerPrefs.HasKey("coinCount"));
        Start();
        Assert.Equal(0, SaveManager.Instance.coinCount);
        Assert.Equal(1, SaveManager.Instance.playerLevel);
    }

    [Fact]
    public void HudSuccessAndFailureCloseThemselves()
    {
        UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        Engine.Step(0.02f);
        Assert.NotNull(Find("HUD/success"));
        Engine.Run(1.25f);
        Assert.Null(Find("HUD"));
        UIManager.Instance.ShowHud(HUDCategory.HUDCategoryFail);
        Engine.Run(1.25f);
        Assert.Null(Find("HUD"));

        // An alert over the loading overlay takes input for its OK button.
        UIManager.Instance.ToggleLoading(true);
        UIManager.Instance.ShowAlert("Hi");
        Do("click okBtn");
        Assert.Null(Find("HUD"));
    }

    [Fact]
    public void ResultVideoDoublesTheCoinsAndGoesOn()
    {
        Do("wait 1", "click playBtn");
        // The round runs to its result with no player input and pays 30 coins.
        Assert.True(RunUntil(GameState.GameStateResult, 40));
        Assert.Equal(30, SaveManager.Instance.coinCount);
        Do("click rewardAdBtn", "wait 1.2");
        // The video doubles the coins to 60 and returns to waiting without an interstitial.
        Assert.Equal(60, SaveManager.Instance.coinCount);
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
        Assert.False(Logged("MoPub stand-in: interstitial shown"));
        Assert.Equal("+60", TextOf("animationCoin"));
        Do("wait 1.7");
        Assert.Equal("60", TextOf("WaitingUI/coinBox/coin"));
    }
}

static class Names
{
    // The car ids of the carousel's models, left to right.
    public static int[] GetComponentsInChildrenNames(this GameObject content)
    {
        int[] ids = new int[content.transform.childCount];
        // A child named CarModel_22(Clone) gives 22; any other name makes int.Parse throw.
        for (int i = 0; i < ids.Length; i++) ids[i] = int.Parse(content.transform.GetChild(i).name.Replace("CarModel_", "").Replace("(Clone)", ""));
        return ids;
    }
}
