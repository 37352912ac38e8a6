/*
 * Tests round rules below the UI. Play starts a normal round and returns the player's
 * CarsController. The tests then change GameManager fields and the car list directly to check game
 * over, victory, rank and car death. Bump and NewCar spawn pairs of AI cars far from the island,
 * at x offset 500, to measure one collision in isolation. Other tests cover AI turning, which
 * pages survive a state change, drag steering and skin wrapping.
 */
using UnityEngine;
using Xunit;

public class RoundRulesTests : StartTest
{
    CarsController Play()
    {
        Do("click playBtn", "wait 3.1");
        return Player.carsController;
    }

    [Fact]
    public void GameOverAndVictoryFollowThePlayerAndTheLastCar()
    {
        CarsController cars = Play();
        // timeUp ends the game only in arena mode.
        GameManager.Instance.timeUp = true;
        Assert.False(cars.GameOver());
        GameManager.Instance.gameMode = GameMode.GameModeArena1;
        Assert.True(cars.GameOver());
        GameManager.Instance.timeUp = false;
        Assert.False(cars.GameOver());
        Assert.False(cars.Victory());
        // While the round is open, GetRank is one more than the listed car count. It is 1 once
        // only the player is left.
        Assert.Equal(cars.cars.Count + 1, GameManager.Instance.GetRank());
        cars.cars.RemoveAll(c => c != cars.playerCar);
        Assert.True(cars.GameOver());
        Assert.True(cars.Victory());
        Assert.Equal(1, GameManager.Instance.GetRank());
    }

    [Fact]
    public void CarDieRemovesTheCarOrRevivesAnArenaCarWithLivesLeft()
    {
        CarsController cars = Play();
        GameObject ai = cars.cars[0];
        int count = cars.cars.Count;
        // Outside the arena, a dead car leaves the list at once, and its object is destroyed
        // within 2.1 seconds.
        cars.CarDie(ai);
        Assert.Equal(count - 1, cars.cars.Count);
        Engine.Run(2.1f);
        Assert.True(ai == null);

        GameManager.Instance.gameMode = GameMode.GameModeArena1;
        Car player = Player;
        // In the arena, with 2 lives, the car stays listed and waits about 3 seconds, then revives
        // with 1 life. A further death clears playerCar and ends the game.
        player.leftLife = 2;
        cars.CarDie(player.gameObject);
        Assert.True(player.waitingRevive);
        Assert.Contains(player.gameObject, cars.cars);
        Engine.Run(3.1f);
        Assert.False(player.waitingRevive);
        Assert.Equal(1, player.leftLife);

        cars.CarDie(player.gameObject);
        Assert.Null(cars.playerCar);
        Assert.True(cars.GameOver());
    }

    [Fact]
    public void AiCarsTurnAtABoundedRateTowardPointsOnTheIsland()
    {
        CarsController cars = Play();
        AICar ai = cars.cars[0].GetComponent<AICar>();
        // For two seconds at 60 frames per second, each frame's heading change stays within
        // angularSpeed / 60, plus 0.01 of slack.
        for (int i = 0; i < 120; i++)
        {
            float before = ai.transform.eulerAngles.y;
            Engine.Step(1f / 60f);
            Assert.True(Util.GetMinAngleByAngles(before, ai.transform.eulerAngles.y) <= ai.angularSpeed / 60f + 0.01f);
        }
        // No AI car has been marked to die, so they steer while on the island.
        Assert.All(cars.cars, c => Assert.False(c != cars.playerCar && c.GetComponent<Car>().GetWillDie()));
    }

    [Fact]
    public void PagesKeptByNameAcrossStates()
    {
        Do("click playBtn", "wait 0.1");
        GameObject score = Find("ScoreUI");
        GameObject ready = Find("ReadyingUI");
        Assert.True(RunUntil(GameState.GameStatePlaying, 4));
        Engine.Step(1f / 60f);
        // ScoreUI is the same object before and after the switch to playing, while ReadyingUI and
        // WaitingUI are gone.
        Assert.True(score == Find("ScoreUI"));
        Assert.True(ready == null);
        Assert.Null(Find("WaitingUI"));
    }

    // Two cars meet far from the island; the velocity that the bump gives the first.
    static Vector3 Bump(float bx, float bz, float bHeading)
    {
        Car a = NewCar(0, 0, 0), b = NewCar(bx, bz, bHeading);
        // One 0.02-second step is enough for the overlapping cars to collide.
        Engine.Step(0.02f);
        Vector3 pushed = a.GetComponent<Rigidbody>().velocity;
        // Both cars are destroyed, and a step is run, so that none remain for the next call.
        Object.Destroy(a.gameObject);
        Object.Destroy(b.gameObject);
        Engine.Step(0.02f);
        return pushed;
    }

    static Car NewCar(float x, float z, float heading)
    {
        GameObject car = Object.Instantiate(GameManager.Instance.aiCarPrefab);
        car.transform.position = new Vector3(500 + x, 0, z);
        car.transform.rotation = Quaternion.Euler(0, heading, 0);
        return car.GetComponent<Car>();
    }

    [Fact]
    public void BumpPushesByWhereTheCarsMeet()
    {
        // Rammed on the tail: on along the rammer's heading, faster.
        Assert.Equal(9.6f, Bump(0, -2, 0).z, 2);
        // Ramming the other's tail: back, against its own heading.
        Assert.Equal(-6f, Bump(0, 2, 0).z, 2);
        // Side-on: along the other car's heading.
        Vector3 side = Bump(1.8f, 0, 270);
        // Car b sits at +x facing 270, that is -x. Car a is pushed along b's heading, at 6 units
        // per second.
        Assert.Equal(-6f, side.x, 2);
        Assert.Equal(0f, side.z, 2);
        // Near-parallel: away from the other car instead.
        Vector3 away = new Vector3(-1f, 0, -0.5f).normalized * 6;
        Vector3 parallel = Bump(1f, 0.5f, 10);
        Assert.Equal(away.x, parallel.x, 2);
        Assert.Equal(away.z, parallel.z, 2);
    }

    [Fact]
    public void DragTurnsThePlayerIgnoringSidewaysAndTurningDownward()
    {
        PlayerCar player = Player;
        player.transform.rotation = Quaternion.Euler(0, 30, 0);
        // A drag with no vertical part leaves the heading at 30. The other results match atan2(dx,
        // dy): (1, -1) gives 135 and (-1, 1) gives -45, read as 315.
        player.DoRotate(new Vector3(100, 0, 0));
        Assert.Equal(30, player.transform.eulerAngles.y, 1);
        player.DoRotate(new Vector3(1, -1, 0));
        Assert.Equal(135, player.transform.eulerAngles.y, 1);
        player.DoRotate(new Vector3(-1, 1, 0));
        Assert.Equal(315, player.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void SkinWrapsAtBothEnds()
    {
        // From skin 1, left wraps to carModelCount, and right from there wraps back to 1.
        Do("click skinLeftBtn");
        Assert.Equal(GameConfig.carModelCount, SaveManager.Instance.playerCarID);
        Do("click skinRightBtn");
        Assert.Equal(1, SaveManager.Instance.playerCarID);
    }
}
