/*
 * Checks small library pieces on an empty scene. SaveManager values are written, then read by a
 * new instance after an engine reset that keeps the same data folder. It also covers the heading
 * and angle helpers in Util, the logging extension methods under Debuger's switch, and
 * U3D.AggregateException's text.
 */
using System;
using Custom.Log;
using UnityEngine;
using Xunit;

public class LibraryTests : EngineTest
{
    /// <summary>
    /// The logging extension prints this field's value as the tag. For an object without it, a
    /// plain new object() is tagged with its type name, "Object".
    /// </summary>
    public string LOG_TAG = "Tagged";

    [Fact]
    public void SaveManagerKeepsItsValuesForTheNextStart()
    {
        SaveManager save = new GameObject("save").AddComponent<SaveManager>();
        save.SavePlayerName("Ann");
        save.SavePlayerLevel(7);
        save.SaveCoinCount(250);
        save.SaveShake(true);
        save.SavePlayerCarID(5);
        save.SavePlayerUnlockCar(",5");
        save.SaveUid("u1");
        save.SaveKillCount(3);
        // Resetting the engine and restoring the same dataDir acts as a restart that keeps the
        // saved preferences on disk.
        Engine.Reset();
        Application.persistentDataPath = dataDir;

        SaveManager next = new GameObject("save").AddComponent<SaveManager>();
        Assert.Equal("Ann", next.playerName);
        Assert.Equal(7, next.playerLevel);
        Assert.Equal(250, next.coinCount);
        Assert.True(next.disableShake);
        Assert.Equal(5, next.playerCarID);
        Assert.Equal(",5", next.playerUnlockCar);
        Assert.Equal("u1", next.uid);
        Assert.Equal(3, next.killCount);
        Assert.False(string.IsNullOrEmpty(next.loginTime));
    }

    [Fact]
    public void SaveManagerWrapsAnOutOfRangeSceneIndex()
    {
        // A stored scene index of 15 is read back as 0.
        PlayerPrefs.SetInt("scenesIndex", 15);
        Assert.Equal(0, new GameObject("save").AddComponent<SaveManager>().scenesIndex);
    }

    [Fact]
    public void UtilTurnsHeadingsIntoForcesAndAnglesTheShortWay()
    {
        // Heading 90 gives +x and heading 180 gives -z, each with length 10.
        Vector3 right = Util.GetForceByAngles(90, 10);
        Assert.Equal(10, right.x, 3);
        Assert.Equal(0, right.z, 3);
        Assert.Equal(-10, Util.GetForceByAngles(180, 10).z, 3);
        // The difference is taken the short way round and in either order: 350 to 10 is 20, 10 to
        // 190 is 180, and 40 to 10 is 30.
        Assert.Equal(20, Util.GetMinAngleByAngles(350, 10));
        Assert.Equal(180, Util.GetMinAngleByAngles(10, 190));
        Assert.Equal(30, Util.GetMinAngleByAngles(40, 10));
    }

    [Fact]
    public void DebugerExtensionLogsThroughDebugerWithTheTag()
    {
        this.Log("hello {0}", "you");
        Assert.True(Logged("[Tagged] hello you"));
        new object().LogError("broken");
        Assert.True(Logged("[Object] broken"));
        // With logging switched off, Log is dropped but LogWarning still appears.
        Debuger.EnableLog = false;
        try
        {
            this.Log("hidden");
            this.LogWarning("shown");
        }
        finally
        {
            Debuger.EnableLog = true;
        }
        Assert.False(Logged("hidden"));
        Assert.True(Logged("[Tagged] shown"));
    }

    [Fact]
    public void AggregateExceptionListsItsInnerExceptions()
    {
        InvalidOperationException first = new InvalidOperationException("first");
        U3D.AggregateException e = new U3D.AggregateException(first);
        // With one inner exception, the text is that exception's own. After a second is added, it
        // becomes a bracketed listing.
        Assert.Equal(first.ToString(), e.ToString());
        e.AddException(new ArgumentException("second"));
        Assert.Equal(2, e.InnerExceptions.Count);
        Assert.StartsWith("[AggregateException: InnerExceptions=", e.ToString());
    }
}
