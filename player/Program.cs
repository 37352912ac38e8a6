// The start: builds the scene, then runs frames in real time and reads commands, one a line, from a
// terminal or a piped file. The end of the input quits.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        SceneBuilder.Build();
        Commands commands = new Commands(Console.Out);
        IEnumerator running = null;
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)Math.Min(now - last, 0.1));
            last = now;
            if (running != null && !running.MoveNext()) running = null;
            if (running == null)
            {
                if (commands.QuitRequested) break;
                if (lines.TryTake(out string line))
                {
                    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                    running = commands.Run(line);
                    if (!running.MoveNext()) running = null;
                }
                else if (lines.IsCompleted)
                {
                    break;
                }
            }
            // The frame cap the game sets, 60 when it sets none.
            double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            double rest = last + frame - clock.Elapsed.TotalSeconds;
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
        PlayerPrefs.Save();
    }
}
