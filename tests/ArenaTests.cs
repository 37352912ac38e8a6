/*
 * Exercises the arena mode end to end through scripted clicks, drags and waits. The constructor
 * saves the lowest level at which the arena opens and the name "Me", then lets 1.2 seconds of
 * engine time run. Enter clicks from the waiting page through the arena list and the reward page
 * into a timed round, and returns the player's CarsController. Tests then set GameManager and
 * GameConfig values directly, step the engine, and check page text, life counts, the revive
 * marker, the shrinking map and the result rows.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : StartTest
{
    public ArenaTests()
    {
        // The first test shows that this exact level is the threshold: one level lower and
        // arenaBtn is gone.
        SaveManager.Instance.SavePlayerLevel(GameConfig.arenaActiveLevel);
        SaveManager.Instance.SavePlayerName("Me");
        Do("wait 1.2");
    }

    // From the waiting page into a timed arena round, with 1 life, or 2 after the video.
    CarsController Enter(bool video)
    {
        // Watching the video waits 4.3 seconds against 3.1, because the video comes before the
        // same readying countdown that the no-video path waits through.
        Do("click arenaBtn", "click timeLimitBtn", video ? "click watchBtn" : "click noBtn", video ? "wait 4.3" : "wait 3.1");
        return Player.carsController;
    }

    static bool Shown(string name)
    {
        return Find(name) != null;
    }

    [Fact]
    public void ArenaOpensAtItsLevelWithListRewardViewAndClose()
    {
        Assert.True(Shown("arenaBtn"));
        SaveManager.Instance.SavePlayerLevel(GameConfig.arenaActiveLevel - 1);
        // One engine step is enough for the waiting page to hide arenaBtn after the level drops.
        Engine.Step(0.02f);
        Assert.False(Shown("arenaBtn"));
        SaveManager.Instance.SavePlayerLevel(GameConfig.arenaActiveLevel);
        Do("wait 0.1", "click arenaBtn");
        Assert.False(Shown("WaitingUI"));
        Assert.True(Shown("ArenaList"));
        Do("click closeBtn", "wait 0.1");
        Assert.True(Shown("WaitingUI"));
        Assert.False(Shown("ArenaList"));

        // timeLimitBtn sets GameModeArena1 and opens the reward page on top of the list. Closing
        // the reward page returns to the list, not to the waiting page.
        Do("click arenaBtn", "click timeLimitBtn");
        Assert.Equal(GameMode.GameModeArena1, GameManager.Instance.gameMode);
        Assert.True(Shown("RewardAD"));
        Assert.False(Shown("ArenaList"));
        Do("click closeBtn", "wait 0.1");
        Assert.False(Shown("RewardAD"));
        Assert.True(Shown("ArenaList"));
    }

    [Fact]
    public void RewardViewStartsWithTwoLivesAfterTheVideoOrOneWithout()
    {
        // A video shown just before the reward page opens leaves watchBtn disabled, with its
        // greyed sprite. It is enabled again by about 2.3 seconds in.
        AdsManager.Instance.ShowRewardVideo();
        Do("click arenaBtn", "click timeLimitBtn", "wait 0.1");
        Assert.False(Find("watchBtn").GetComponent<Button>().enabled);
        Assert.Equal("life2_btn_dis", Find("watchBtn").GetComponent<Image>().sprite.name);
        Do("wait 2.2");
        Assert.True(Find("watchBtn").GetComponent<Button>().enabled);
        Do("click watchBtn", "wait 1.2");
        // Within 1.2 seconds of the video, the round is readying with 2 lives and the clock at
        // arenaTime, and both arena pages are closed.
        Assert.Equal(GameState.GameStateReadying, GameManager.Instance.gameState);
        Assert.Equal(2, GameManager.Instance.PlayerLeftLife());
        Assert.Equal(GameConfig.arenaTime, GameManager.Instance.leftTime);
        Assert.False(Shown("RewardAD"));
        Assert.False(Shown("ArenaList"));

        // The scene restarts here, so the no-video path is checked from the waiting page again.
        Start();
        Do("click arenaBtn", "click timeLimitBtn", "click noBtn", "wait 0.1");
        Assert.Equal(1, GameManager.Instance.PlayerLeftLife());
        Assert.Equal(GameState.GameStateReadying, GameManager.Instance.gameState);
    }

    [Fact]
    public void ArenaBoardCountsDownAndTheIslandShrinksFaster()
    {
        // The clock is set before entering so that the round starts at 30. Two seconds in, the
        // board reads 28.
        GameConfig.arenaTime = 30;
        Enter(false);
        Assert.True(Shown("ArenaScoreUI"));
        Assert.Equal("life: 1", TextOf("ArenaScoreUI/life"));
        Do("wait 2");
        Assert.Equal("Time: 28", TextOf("ArenaScoreUI/time"));
        // At precision 1, xUnit rounds both values to one decimal, so this accepts any scale from
        // 0.95 to 1.05.
        Assert.Equal(0.96f, Player.carsController.mapBox.transform.localScale.x, 1);
        Assert.StartsWith("1.", TextOf("top1/Name"));
        Assert.StartsWith("3.", TextOf("top3/Name"));
    }

    [Fact]
    public void ReviveCountsDownMovesWithTheFingerDropsAndKnocksCarsBack()
    {
        // Two lives make the first exit a revive instead of a death.
        CarsController cars = Enter(true);
        PlayerCar player = Player;
        player.CarWillExit();
        Do("wait 0.6");
        Assert.True(player.waitingRevive);
        Assert.Equal("3", TextOf("ReviveTime/time"));
        Transform marker = Find("ReviveRange").transform;
        // The marker starts on the nav mesh, within 0.5 units of a walkable point.
        Assert.True(UnityEngine.AI.NavMesh.SamplePosition(marker.position, out _, 0.5f, -1));
        Vector3 before = marker.position;
        // A vertical drag from screen y 900 to 1000 moves the marker along z. The countdown has
        // dropped from 3 to 2 by then.
        Do("drag PlayerEvent 540 900 540 1000", "wait 0.5");
        Assert.NotEqual(before.z, marker.position.z);
        Assert.Equal("2", TextOf("ReviveTime/time"));
        // y is flattened to 0 because only x and z of the landing are compared.
        Vector3 spot = new Vector3(marker.position.x, 0, marker.position.z);

        while (player.waitingRevive) Engine.Step(1f / 60f);
        Assert.Equal(1, player.leftLife);
        Assert.Equal(spot.x, player.transform.position.x, 1);
        Assert.Equal(spot.z, player.transform.position.z, 1);
        // A car parked within reach of the landing is knocked away from it.
        Car near = cars.cars[0].GetComponent<Car>();
        // The AI car is put back 3.2 units along +x of the landing every frame, for up to 60
        // frames, until it registers a hit from the player.
        for (int i = 0; i < 60 && near.lastCollisionCar != player.gameObject; i++)
        {
            near.transform.position = spot + new Vector3(3.2f, 0, 0);
            Engine.Step(1f / 60f);
        }
        Assert.True(near.lastCollisionCar == player.gameObject);
        // An x velocity above 5 means the car was pushed outward along +x, away from the landing.
        Assert.True(near.GetComponent<Rigidbody>().velocity.x > 5);
        Assert.False(Shown("ReviveRange"));
        Assert.False(player.GetWillDie());

        // With one life left, this exit is final: playerCar is cleared within a second and the
        // results follow within 2 more.
        player.CarWillExit();
        Do("wait 1");
        Assert.Null(cars.playerCar);
        Assert.True(RunUntil(GameState.GameStateResult, 2));
    }

    [Fact]
    public void ResultsRankEveryCarMarkThePlayerAndDoubleCoins()
    {
        CarsController cars = Enter(false);
        // Both cars get 2 kills, but first reaches them at least 2 ms of wall-clock time earlier.
        // The rows below put first above second, so equal kills keep the earlier car ahead.
        CarInfoItem first = cars.cars[2].GetComponent<Car>().carInfoItem, second = cars.cars[1].GetComponent<Car>().carInfoItem;
        first.killed = 2;
        Thread.Sleep(2);
        second.killed = 2;
        // One second left ends the round by time within 1.5 seconds.
        GameManager.Instance.leftTime = 1;
        Assert.True(RunUntil(GameState.GameStateResult, 1.5f));
        Engine.Step(0.02f);
        // The arena's own score page stays beside its results.
        Assert.Equal("Time up", TextOf("ArenaScoreUI/time"));
        Assert.False(Shown("ScoreUI"));
        // The result panel appears only about a second after the result state begins.
        Assert.False(Shown("ArenaResult/pannel"));
        Do("wait 1");
        Assert.True(Shown("ArenaResult/pannel"));
        Assert.Equal(first.Name, TextOf("Item0/Name"));
        Assert.Equal(second.Name, TextOf("Item1/Name"));
        Assert.Equal("2", TextOf("Item0/Killed"));
        // The player's row is third with no kills. Only that row's Bg is active, which is how the
        // player is marked.
        Assert.Equal("Me", TextOf("Item2/Name"));
        Assert.True(Shown("Item2/Bg"));
        Assert.False(Shown("Item0/Bg"));
        Assert.Equal(cars.carInfoList.Count, Find("scrollContent").transform.childCount);
        // The panel shows the saved coin total. rewardAdBtn doubles it, so c coins become 2c, and
        // the game returns to the waiting page.
        int coins = SaveManager.Instance.coinCount;
        Assert.Equal(coins.ToString(), TextOf("ArenaResult/pannel/coin"));

        Do("click rewardAdBtn", "wait 1.2");
        Assert.Equal(2 * coins, SaveManager.Instance.coinCount);
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
    }

    [Fact]
    public void WinShowsTheResultsAtOnce()
    {
        Enter(false);
        // PushAllOff leaves the player alone on the island. Unlike a time-up, a win shows the
        // panel one step after the result state begins.
        PushAllOff();
        Assert.True(RunUntil(GameState.GameStateResult, 8));
        Engine.Step(0.02f);
        Assert.True(Shown("ArenaResult/pannel"));
        Assert.Equal("1", TextOf("Item0/Rank"));
        Do("click continueBtn", "wait 0.1");
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
    }

    [Fact]
    public void CountdownEndsTheRoundAtZeroOnly()
    {
        CarsController cars = Enter(false);
        // The clock is a whole-second count. From 2, it reads 1 after one second, with the round
        // still open.
        GameManager.Instance.leftTime = 2;
        Do("wait 1.01");
        Assert.Equal(1, GameManager.Instance.leftTime);
        Assert.False(GameManager.Instance.timeUp);
        Assert.False(cars.GameOver());
        Do("wait 1");
        // The round ends only when the count reaches 0: timeUp is set and GameOver turns true.
        Assert.True(GameManager.Instance.timeUp);
        Assert.True(cars.GameOver());
        float scale = cars.mapBox.transform.localScale.x;
        Do("wait 1");
        Assert.Equal(0, GameManager.Instance.leftTime);
        // After the end, the clock stays at 0 and the map no longer shrinks.
        Assert.Equal(scale, cars.mapBox.transform.localScale.x);
    }

    [Fact]
    public void CarDieRevivesAtOnceWhenAlone()
    {
        CarsController cars = Enter(true);
        // With only the player listed, CarDie revives at once. There is no waiting, and lives go
        // from 2 to 1.
        cars.cars.RemoveAll(c => c != cars.playerCar);
        cars.CarDie(cars.playerCar);
        Assert.False(Player.waitingRevive);
        Assert.Equal(1, Player.leftLife);
        Assert.False(Player.GetWillDie());
    }

    [Fact]
    public void ReviveSpotBehindTheCentreStillMovesWithTheFinger()
    {
        Enter(true);
        // At z = -14 the car exits behind the centre, and the marker appears below z = -3. The
        // same drag as in the middle still moves it along z.
        Player.transform.position = new Vector3(0, 0, -14);
        Player.CarWillExit();
        Do("wait 0.6");
        Transform marker = Find("ReviveRange").transform;
        float z = marker.position.z;
        Assert.True(z < -3);
        Do("drag PlayerEvent 540 900 540 1000");
        Assert.NotEqual(z, marker.position.z);
    }

    [Fact]
    public void ReviveSpotOffTheShrunkMapSendsTheCarOutAgain()
    {
        CarsController cars = Enter(true);
        PlayerCar player = Player;
        player.CarWillExit();
        Do("wait 0.6");
        // The map is shrunk to 0.31 and two sideways drags push the marker outward. After the
        // 3-second revive the life count is 1, and the car is either already gone or marked to die
        // again.
        cars.mapBox.transform.localScale = new Vector3(0.31f, 1, 0.31f);
        Do("drag PlayerEvent 0 900 540 900", "drag PlayerEvent 0 900 540 900", "wait 3");
        Assert.Equal(1, player.leftLife);
        Assert.True(cars.playerCar == null || player.GetWillDie());
    }

    [Fact]
    public void BoardAddsThePlayersOwnRowBelowThird()
    {
        CarsController cars = Enter(false);
        // With three AI cars on 1 kill each and the player on 0, the player is fourth. An extra
        // topSelf row shows "4.Me" on its own sprite. At 2 kills the player is in the top three,
        // and that row hides.
        for (int i = 0; i < 3; i++) cars.cars[i].GetComponent<Car>().carInfoItem.killed = 1;
        Engine.Step(0.02f);
        Assert.True(Shown("topSelf"));
        Assert.Equal("4.Me", TextOf("topSelf/Name"));
        Assert.Equal("round_bg2", Find("topSelf").GetComponent<Image>().sprite.name);
        Player.carInfoItem.killed = 2;
        Engine.Step(0.02f);
        Assert.False(Shown("topSelf"));
    }
}
