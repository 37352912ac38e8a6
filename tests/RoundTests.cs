/*
 * Plays whole rounds through the UI from the waiting page. The tests cover start-up text and the
 * idle car, a normal loss into the next island, a win with its victory phase and level rise, a
 * tier change with queued alerts, and skin choice kept across a restart. They also check the frame
 * cap and moving scenery. Most finish by checking that the engine recorded no exceptions or that
 * the game is back on the waiting page.
 */
using UnityEngine;
using Xunit;

public class RoundTests : StartTest
{
    [Fact]
    public void StartUpShowsTheWaitingPageAndIdlesTheCar()
    {
        Assert.True(Logged("notification scheduled at 20:30:00 every day"));
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
        // At level 1 the rank text is "Copper 5", with its colour and ranklevel_1 sprite.
        Assert.Equal("Copper 5", TextOf("levelText"));
        Assert.Contains("\"Copper 5\" colour 233,117,37", Commands.Screen());
        Assert.Contains("levelImage: sprite ranklevel_1", Commands.Screen());
        Assert.Equal("0", TextOf("coin"));
        float heading = Player.transform.eulerAngles.y;
        Engine.Run(0.5f);
        // The idle car turns 30 degrees in half a second, which is 60 degrees per second.
        Assert.Equal(30, Mathf.Abs(Player.transform.eulerAngles.y - heading), 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NormalRoundFromPlayToTheNextIsland()
    {
        int island = SaveManager.Instance.scenesIndex;
        Do("click playBtn", "wait 0.1");
        // "READY?" shows at once and "GO!" by 2.2 seconds. Playing begins within one more second.
        Assert.Equal("READY?", TextOf("textObj"));
        Do("wait 2.1");
        Assert.Equal("GO!", TextOf("textObj"));
        Assert.True(RunUntil(GameState.GameStatePlaying, 1));
        Assert.Equal("kill: 0", TextOf("kill"));

        // A drag of (200, 200) gives a heading of 45.
        Do("drag PlayerEvent 540 900 740 1100");
        Assert.Equal(45, Player.transform.eulerAngles.y, 1);
        CarsController cars = Player.carsController;
        Vector3 ai = cars.cars[0].transform.position;
        Vector3 edge = new Vector3(14.9f, 0, 0);
        // A point at x = 14.9 is walkable at the start. Three seconds later the map is below 0.98
        // scale, and the point is off the nav mesh, so the mesh shrinks with the map.
        Assert.True(UnityEngine.AI.NavMesh.SamplePosition(edge, out _, 0.05f, -1));
        Do("wait 3");
        Assert.NotEqual(ai, cars.cars[0].transform.position);
        Assert.True(cars.mapBox.transform.localScale.x < 0.98f);
        Assert.False(UnityEngine.AI.NavMesh.SamplePosition(edge, out _, 0.05f, -1));

        // The player drives straight on, off the island, into the sea.
        Assert.True(RunUntil(GameState.GameStateResult, 30));
        Assert.Null(cars.playerCar);
        Assert.Equal(GameManager.Instance.GetRank().ToString(), TextOf("rank"));
        // A loss gives 30 coins.
        Assert.Equal("30", TextOf("ResultUI/coin"));
        Assert.Equal(30, SaveManager.Instance.coinCount);
        // Clicked at once, continueBtn is not yet active. It works after two more seconds.
        Do("click continueBtn");
        Assert.Contains("no active continueBtn", output.ToString());
        Do("wait 2", "click continueBtn", "wait 0.1");
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
        Assert.NotEqual(island, SaveManager.Instance.scenesIndex);
        // The next island's object name is one-based: index i loads Level(i + 1).
        Assert.NotNull(Find("Level" + (SaveManager.Instance.scenesIndex + 1) + "(Clone)"));
        // The waiting page's coin label starts at 0 and counts up to the new total within 1.7
        // seconds.
        Assert.Equal("0", TextOf("WaitingUI/coinBox/coin"));
        Do("wait 1.7");
        Assert.Equal("30", TextOf("WaitingUI/coinBox/coin"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WinCreditsKillsShowsTheVictoryAndRaisesTheRank()
    {
        Do("click playBtn", "wait 3.1");
        PushAllOff();
        // Pushing a car off shows "+1" over the player. After the win, kills equal every other
        // listed car.
        Assert.Equal("+1", Player.killTipGameObject.GetComponent<TextMesh>().text);
        Assert.True(RunUntil(GameState.GameStateVictory, 5));
        Assert.Equal("kill: " + (Player.carsController.carInfoList.Count - 1), TextOf("kill"));
        Assert.True(GameManager.Instance.victoryCm.activeSelf);
        Assert.True(GameManager.Instance.victoryCm.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.NotEmpty(TextOf("victoryTip"));
        // Winning raises the level from 1 to 2.
        Assert.Equal(2, SaveManager.Instance.playerLevel);
        // The victory phase lasts about 3 seconds before the results. A win pays 45 coins.
        Do("wait 2.9");
        Assert.Equal(GameState.GameStateVictory, GameManager.Instance.gameState);
        Assert.True(RunUntil(GameState.GameStateResult, 0.2f));
        Assert.False(GameManager.Instance.victoryCm.activeSelf);
        Assert.Equal("1", TextOf("rank"));
        Assert.Equal("45", TextOf("ResultUI/coin"));
    }

    [Fact]
    public void NewTierOpensTheNextRoundWithQueuedAlerts()
    {
        // Winning at level 5 reaches a new tier. Its alert waits until continueBtn is clicked.
        SaveManager.Instance.SavePlayerLevel(5);
        Do("click playBtn", "wait 3.1");
        PushAllOff();
        Assert.True(RunUntil(GameState.GameStateResult, 10));
        Assert.Null(Find("alert"));
        Do("click continueBtn", "wait 0.1");
        Assert.Equal("You Reached New Ranking Level!\nSilver 5", TextOf("alertContent"));
        // Alerts queue in the order they are shown, one per okBtn. After the last one, the HUD is
        // gone.
        UIManager.Instance.ShowAlert("second");
        UIManager.Instance.ShowAlert("third");
        Do("click okBtn");
        Assert.Equal("second", TextOf("alertContent"));
        Do("click okBtn");
        Assert.Equal("third", TextOf("alertContent"));
        Do("click okBtn");
        Assert.Null(Find("HUD"));
        Assert.Equal("Silver 5", TextOf("levelText"));
    }

    [Fact]
    public void SkinsCycleAndStayAfterARestart()
    {
        Do("click skinRightBtn");
        Assert.Equal(2, SaveManager.Instance.playerCarID);
        Assert.NotNull(Player.transform.Find("Car(Clone)/GTACar_q2(Clone)"));
        // From skin 2, two left clicks pass 1 and wrap to 12. The choice and its model survive
        // Start.
        Do("click skinLeftBtn", "click skinLeftBtn");
        Assert.Equal(12, SaveManager.Instance.playerCarID);
        Start();
        Assert.Equal(12, SaveManager.Instance.playerCarID);
        Assert.NotNull(Player.transform.Find("Car(Clone)/GTACar_q12(Clone)"));
    }

    [Fact]
    public void SceneryMovesAndTheFrameCapIsSet()
    {
        // The frame cap is 60, and within 14 seconds the shark has moved and the frog's particles
        // play.
        Assert.Equal(60, Application.targetFrameRate);
        Transform shark = Find("Shark").transform;
        Vector3 before = shark.position;
        Do("wait 14");
        Assert.NotEqual(before, shark.position);
        Assert.True(Logged("青蛙动画"));
        Assert.True(Find("Frog").GetComponentInChildren<ParticleSystem>().isPlaying);
    }
}
