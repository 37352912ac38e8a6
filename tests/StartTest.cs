using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start's scene, driven by the start's commands with frames at full speed.
/// </summary>
public abstract class StartTest : EngineTest
{
    protected readonly StringWriter output = new StringWriter();
    protected Commands commands;
    readonly IWebProxy platformProxy = WebRequest.DefaultWebProxy;

    protected StartTest() : this(true)
    {
    }

    protected StartTest(bool start)
    {
        UnityEngine.Random.InitState(11);
        // No network: the game's requests go to a closed loopback port and fail at once.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
        if (start) Start();
    }

    public override void Dispose()
    {
        base.Dispose();
        WebRequest.DefaultWebProxy = platformProxy;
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

    // Requests run on worker threads in real time: frames run until the condition holds, for at most 15 s.
    protected static bool Until(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 15)
        {
            Engine.Step(1f / 60f);
            Thread.Sleep(1);
        }
        Engine.Step(1f / 60f);
        return done();
    }

    // The ad config is answered, or its request has failed.
    protected static void UntilAdConfig()
    {
        Until(() => AdServer.TimeOut || AdServer.adConfigGetAlready);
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
