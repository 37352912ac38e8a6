/*
 * Runs the game against a local HTTP server through the ProxyServer fixture, and checks the
 * comma-separated stats lines that reach its log. The tests cover registration, login and the
 * heartbeat; many stats posts; and the fields of each game and ad event. They also cover the debug
 * page's proxy address, a remote ad config and its interstitial timing, a refused login, and the
 * defaults when no server answers. Until and RunUntil wait on background posts, so the order of
 * arrival is never assumed.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServerTests : ServerTest
{
    [Fact]
    public void FirstStartRegistersALaterStartLogsInAndTheHeartbeatSyncs()
    {
        Serve();
        // The first start registers once and stores a 32-character uid, which also appears in the
        // server's users file.
        Assert.True(Until(() => Stats("Reg").Length == 1));
        string uid = SaveManager.Instance.uid;
        Assert.Equal(32, uid.Length);
        Assert.Contains(uid, System.IO.File.ReadAllText(server.UsersPath));
        // Appending a comma and comparing with "," checks that field 6 of the Start line is empty.
        Assert.Equal(",", Stats("Start")[0].Split(',')[6] + ",");
        Assert.True(Until(() => Stats("Sync").Length >= 1));
        int syncs = Stats("Sync").Length;
        // Ten more seconds produce exactly one more heartbeat. Its field 11 carries the model's
        // sync value.
        Engine.Run(10.1f);
        Assert.True(Until(() => Stats("Sync").Length == syncs + 1));
        Assert.Equal(GameServer.Instance.gameModel.sync, Stats("Sync")[syncs].Split(',')[11]);

        // Clearing GetAlready and restarting makes the saved uid log in instead of registering
        // again.
        GameServer.GetAlready = false;
        Start();
        Assert.True(Until(() => Stats("Login").Length == 1));
        Assert.True(GameServer.GetAlready);
        Assert.Equal(uid, SaveManager.Instance.uid);
        Assert.Equal(uid, Stats("Login")[0].Split(',')[6]);
        Assert.Equal(2, Stats("Start").Length);
        Assert.Single(Stats("Reg"));
    }

    [Fact]
    public void TwoRegistrationsAnsweredInOneFrameKeepTheModel()
    {
        Serve();
        Assert.True(Until(() => Stats("Reg").Length == 1));
        // Events without a uid each ask to register; both answers are in before the next frame.
        SaveManager.Instance.SaveUid("");
        StatServer.Instance.BeginGame(1);
        StatServer.Instance.NickName("Ann");
        for (int i = 0; i < 150 && System.IO.File.ReadAllLines(server.UsersPath).Length < 3; i++) System.Threading.Thread.Sleep(100);
        System.Threading.Thread.Sleep(500);
        Assert.True(Until(() => Stats("Reg").Length >= 2));
        Assert.Empty(Engine.Exceptions);
        Assert.NotNull(GameServer.Instance.gameModel);
    }

    [Fact]
    public void EachStatsPostReleasesItsConnection()
    {
        Serve();
        Assert.True(Until(() => Stats("Reg").Length == 1));
        // Established connections to the server are counted before five GameStart posts.
        // Afterwards, they may exceed that baseline by at most one.
        int open = Connections();
        for (int i = 2; i <= 6; i++)
        {
            StatServer.Instance.GameStart();
            Assert.True(Until(() => Stats("Start").Length == i));
        }
        // A closed connection leaves the established state a moment later.
        for (int i = 0; i < 30 && Connections() > open + 1; i++) System.Threading.Thread.Sleep(100);
        Assert.InRange(Connections(), 0, open + 1);
    }

    int Connections()
    {
        // Counts established TCP connections whose remote port is the server's.
        return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Count(c => c.RemoteEndPoint.Port == server.Port && c.State == TcpState.Established);
    }

    [Fact]
    public void RoundStatsReachTheLogAsCommaLines()
    {
        Serve("{\"bannerAd\":\"1,0\",\"screenAd\":\"1,0,1,0\"}");
        Assert.True(Until(() => GameServer.GetAlready && AdServer.adConfigGetAlready));
        Do("type nameInput Tom", "wait 1", "click playBtn");
        Assert.True(RunUntil(GameState.GameStateResult, 40));
        string rank = TextOf("rank");
        // Level 11 matches the default arena threshold, so arenaBtn is there after continuing.
        SaveManager.Instance.SavePlayerLevel(11);
        Do("wait 2", "click continueBtn", "wait 1.5", "click arenaBtn", "click timeLimitBtn", "click watchBtn");
        // A No_Ads purchase is passed straight to the PurchaseManager, and its PaySucc line
        // carries 299 in field 11.
        GameManager.Instance.GetComponent<PurchaseManager>().ProcessPurchase(
            new PurchaseEventArgs(new Product(new ProductDefinition("No_Ads", "No_Ads", ProductType.NonConsumable))));

        // The arena round that the video started, played out before the stats are awaited.
        Assert.True(RunUntil(GameState.GameStatePlaying, 5));
        GameManager.Instance.leftTime = 1;
        Assert.True(RunUntil(GameState.GameStateResult, 2));
        Engine.Step(0.02f);
        // The place as the results open: cars still bumping afterwards may reorder the board.
        Transform rows = Find("ArenaResult").GetComponent<ArenaResult>().scrollContent.transform;
        // The place is the first result row whose Bg is active, counted from 1.
        int place = 1;
        while (!rows.Find("Item" + (place - 1) + "/Bg").gameObject.activeSelf) place++;
        // Posts run on pool threads and may arrive in any order.
        Assert.True(Until(() => Stats("AdVideo").Length == 1 && Stats("PaySucc").Length == 1 && Stats("AdInsertShowSucc").Length == 1
            && Stats("BeginGame").Length == 2 && Stats("EndGame").Length == 2));
        Assert.Equal("VG9t", Stats("NickName")[0].Split(',')[11]);
        // Field 11 tells the two rounds apart: 1 for the normal round and 2 for the arena.
        Assert.Equal(new[] { "1", "2" }, Stats("BeginGame").Select(l => l.Split(',')[11]).OrderBy(m => m));
        Assert.Equal("1", Stats("AdVideo")[0].Split(',')[11]);
        Assert.Single(Stats("AdInsertShow"));
        Assert.Equal("299", Stats("PaySucc")[0].Split(',')[11]);
        // Sorted by field 11, the first EndGame line is the normal round's. It has 20 fields, and
        // the first 13 are checked, with the shown rank last.
        string[] end = Stats("EndGame").Select(l => l.Split(',')).OrderBy(l => l[11]).First();
        Assert.Equal(20, end.Length);
        Assert.Equal(new[] { "EndGame", "1.0.0", "1", "1", "0", NativeBridge.GetIDFA(), SaveManager.Instance.uid, "0", "1", "", "", "1", rank },
            end[..13]);
        Assert.True(Logged("AppsFlyer: GameFinish {duration="));
        Assert.True(Logged("AppsFlyer: ShowInterstitial"));

        // The arena's EndGame line holds the place read when the results opened.
        Assert.Contains(Stats("EndGame"), l => l.Split(',')[11] == "2" && l.Split(',')[12] == place.ToString());
    }

    [Fact]
    public void DebugProxyAddressCarriesStatsAndNoUidDropsThem()
    {
        // Here the server is not the platform proxy and is reached only through the debug page's
        // address. A name typed before there is a uid produces no NickName line. Once a uid is
        // saved, the line arrives with it in field 6.
        Serve(null, false);
        Do("click openDebugBtn", "type proxyInput 127.0.0.1:" + server.Port, "click proxyBtn", "type nameInput Ann");
        Until(() => Logged("GameServer download fail!"));
        Assert.Empty(Stats("NickName"));
        SaveManager.Instance.SaveUid("u-debug");
        Do("type nameInput Ann");
        Assert.True(Until(() => Stats("NickName").Length == 1));
        Assert.Equal("u-debug", Stats("NickName")[0].Split(',')[6]);
    }

    [Fact]
    public void RemoteAdConfigOverridesTheDefaultsAndStartsTheCooldown()
    {
        // Arena values from the remote config replace GameConfig. The interstitial is blocked
        // until about 30 seconds have run, and showing one blocks it again.
        Serve("{\"bannerAd\":\"1,0\",\"screenAd\":\"1,0,30,1\",\"arenaActiveLevel\":\"3\",\"arenaTime\":\"45\",\"aiRevive\":\"0.25\"}");
        UntilAdConfig();
        Assert.True(AdServer.adConfigGetAlready);
        Assert.Equal(45, GameConfig.arenaTime);
        Assert.Equal(3, GameConfig.arenaActiveLevel);
        Assert.Equal(0.25f, GameConfig.aiRevive);
        Assert.True(Logged("MoPub stand-in: banner created"));
        Assert.True(AdsManager.Instance.IsAllowShowBanner());
        Assert.False(AdsManager.Instance.IsAllowShowInterstitial());
        Engine.Run(30.5f);
        Assert.True(AdsManager.Instance.IsAllowShowInterstitial());
        AdsManager.Instance.ShowInterstitialAd();
        Assert.False(AdsManager.Instance.IsAllowShowInterstitial());
    }

    [Fact]
    public void AdWindowsByDayAndHourAndAZeroCooldownBlock()
    {
        // With this config, neither the banner nor the interstitial is allowed. The settings file
        // is then rewritten, and after a restart the interstitial stays off even a second later.
        Serve("{\"bannerAd\":\"1,1\",\"screenAd\":\"2,0,5,0\"}");
        UntilAdConfig();
        Assert.False(AdsManager.Instance.IsAllowShowBanner());
        Assert.False(Logged("MoPub stand-in: banner created"));
        Assert.False(AdsManager.Instance.IsAllowShowInterstitial());

        System.IO.File.WriteAllText(server.SettingsFile, "{\"bannerAd\":\"1,0\",\"screenAd\":\"1,0,0,0\"}");
        AdServer.adConfigGetAlready = false;
        Start();
        UntilAdConfig();
        Engine.Run(1);
        Assert.False(AdsManager.Instance.IsAllowShowBanner());
        Assert.False(AdsManager.Instance.IsAllowShowInterstitial());
    }

    [Fact]
    public void RefusedLoginLeavesTheUidAndSkipsTheHeartbeat()
    {
        // An unknown saved uid is refused: act is 0, there is no login or heartbeat over 13
        // seconds, and the uid is kept.
        SaveManager.Instance.SaveUid("stranger");
        Serve();
        Assert.True(Until(() => GameServer.Instance.gameModel.act == 0 && Stats("Start").Length == 1));
        Engine.Run(13);
        Assert.False(GameServer.GetAlready);
        Assert.Equal("stranger", SaveManager.Instance.uid);
        Assert.Empty(Stats("Login"));
        Assert.Empty(Stats("Sync"));
    }

    [Fact]
    public void WithoutTheServerTheDefaultsApplyAndTheGamePlaysOn()
    {
        // With no server running, the ad config times out, the default config allows the banner
        // and interstitial, and a full round still plays through to the interstitial.
        Start();
        UntilAdConfig();
        Assert.True(AdServer.TimeOut);
        Assert.False(AdServer.adConfigGetAlready);
        Assert.True(AdsManager.Instance.IsAllowShowInterstitial());
        Assert.True(Logged("MoPub stand-in: banner created"));
        Do("click playBtn");
        Assert.True(RunUntil(GameState.GameStateResult, 40));
        Do("wait 2", "click continueBtn", "wait 0.1");
        Assert.True(Logged("MoPub stand-in: interstitial shown"));
        Assert.Equal(GameState.GameStateWaiting, GameManager.Instance.gameState);
    }
}
