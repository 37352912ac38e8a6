using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start's scene, driven by the start's commands with frames at full speed.
/// </summary>
public abstract class StartTest : EngineTest
{
    protected readonly StringWriter output = new StringWriter();
    protected Commands commands;

    protected StartTest()
    {
        UnityEngine.Random.InitState(11);
        Start();
    }

    // A new start of the game on the same device: the scene is unloaded and built again.
    protected void Start()
    {
        Engine.Reset();
        Application.persistentDataPath = dataDir;
        SceneBuilder.Build();
        commands = new Commands(output);
        Engine.Run(0.5f);
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            IEnumerator steps = commands.Run(line);
            while (steps.MoveNext()) Engine.Step(1f / 60f);
        }
    }

    protected static GameObject Find(string name)
    {
        return Commands.Find(name);
    }

    protected static string TextOf(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static PlayerCar Player
    {
        get { return Find("PlayerCar(Clone)").GetComponent<PlayerCar>(); }
    }

    // Runs frames until the game reaches the state, for at most the given seconds.
    protected static bool RunUntil(GameState state, float seconds)
    {
        for (float t = 0; t < seconds && GameManager.Instance.gameState != state; t += 1f / 60f) Engine.Step(1f / 60f);
        return GameManager.Instance.gameState == state;
    }

    // The ad config's request runs on a worker thread in real time: frames run until it is answered or fails.
    protected static void UntilAdConfig()
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!AdServer.TimeOut && !AdServer.adConfigGetAlready && clock.Elapsed.TotalSeconds < 15)
        {
            Engine.Step(1f / 60f);
            Thread.Sleep(5);
        }
        Engine.Step(1f / 60f);
    }

    // Pushes every AI car off the island as if the player had hit it, so the player wins.
    protected static void PushAllOff()
    {
        CarsController cars = Player.carsController;
        foreach (GameObject car in cars.LiveCar())
        {
            if (car == cars.playerCar) continue;
            car.GetComponent<Car>().lastCollisionCar = cars.playerCar;
            car.GetComponent<Car>().CarWillExit();
        }
    }
}
