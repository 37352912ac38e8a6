/*
 * Runs an endless round cycle for a car-bumping match and holds shared settings that other scripts
 * read through the static Instance. Each cycle waits for the UI to report ready, builds a level
 * from a prefab, starts the cars, polls CarsController until the round is over, saves progress,
 * and waits for the UI to report continue. CreateScene replaces the spawn markers in the level
 * with AI cars and the player car, and hands all of them to a new CarsController. The UI and the
 * game talk through flags: UIManager sets hasReady and hasContinue, and this class passes every
 * state change back to UIManager.UpdateGameState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [Header("关卡")]
    public GameObject[] levelScenes;
    [Header("ai车")]
    public GameObject aiCarPrefab;
    [Header("玩家车")]
    public GameObject playerCarPrefab;
    [Header("胜利相机")]
    public GameObject victoryCm;
    [Header("地图每秒缩小的比例")]
    public float mapScaleRate = 0.01f;
    [Header("地图缩小竞技场/普通模式的倍数")]
    public float arenaMapScaleRateAdd = 2;
    [Header("地图最小比例.基于初始比例")]
    public Vector3 mapMinScale = new Vector3(0.3f, 1, 0.3f);
    [Header("AI黄金车最多的数量")]
    public int aiGoldMaxCount = 4;
    [Header("推送内容")]
    public string pushContent;
    [Header("玩家国家代码")]
    public int PlayerCountryCode;
    [Header("本地广告配置：Banner")]
    public string bannerAd;
    [Header("本地广告配置：插屏")]
    public string screenAd;

    [HideInInspector]
    public GameState gameState;
    [HideInInspector]
    public GameMode gameMode;

    /// <summary>
    /// The level instance for the current round, destroyed and rebuilt each time the Waiting state
    /// is entered.
    /// </summary>
    private GameObject scene;
    private CarsController carsController;
    /// <summary>
    /// Set in RoundEnding when the new rank has upgrade == 1, then read and cleared in the next
    /// RoundWaiting to show the ranking alert.
    /// </summary>
    private bool levelUP;
    private bool ladderUP;

    public static GameManager Instance { get; private set; }

    [HideInInspector]
    public int leftTime;
    [HideInInspector]
    public bool timeUp;
    [HideInInspector]
    public bool dontShowInterstitial;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // The tables must be loaded before GameLoop starts, because CreateScene and GetCarInfo
        // read them straight away.
        CarInfoItem.LoadJson();
        CarLevelItem.LoadJson();
        CarUnlockItem.LoadJson();

        // Picks one of four messages in bands of 25, so 30 falls in the second band.
        int pushIndex = UnityEngine.Random.Range(0, 99);
        if (pushIndex < 25)
        {
            pushContent = "Best IO game in 2018! US is the first release country!";
        }
        else if (pushIndex < 50)
        {
            pushContent = "Car Bumper.io! FIRE UP!"; 
        }
        else if (pushIndex < 75)
        {
            pushContent = "Be the best on the stage and win in the Car Bumper.io!"; 
        }
        else if (pushIndex < 100)
        {
            pushContent = "A fierce battle! Only 1 percent gamers will win!"; 
        }
        Debug.Log("通知消息：" + pushContent); 
        LocalNotificationManager._inst.SetNotificationMessage(pushContent, 20, 30, 0, true); 
        StartCoroutine("GameLoop");

        //服务器组件
        gameObject.AddComponent<AdServer>();
        gameObject.AddComponent<GameServer>(); 
        gameObject.AddComponent<StatServer>();
    }

    /// <summary>
    /// Runs the stages strictly in order, each waiting for the one before to finish. At the end it
    /// starts a fresh GameLoop instead of looping in place, so rounds repeat until
    /// StopAllCoroutines is called.
    /// </summary>
    IEnumerator GameLoop()
    {
        yield return StartCoroutine(RoundWaiting());

        AdsManager.Instance.LoadInterstitialAd(false);

        yield return StartCoroutine(RoundReadying());

        yield return StartCoroutine(RoundPlaying());

        yield return StartCoroutine(RoundEnding());

        yield return StartCoroutine(RoundResult());

        //显示插页广告     
        if (dontShowInterstitial)
        {
            dontShowInterstitial = false;
            Debug.Log("本次回合不显示插屏");
        }
        else
        {
            AdsManager.Instance.ShowInterstitialAd();
        } 

        StartCoroutine(GameLoop());
    }

    /// <summary>
    /// Clears the UI flags left from the previous round, then waits each frame until the UI sets
    /// hasReady.
    /// </summary>
    IEnumerator RoundWaiting()
    {

        UIManager.Instance.hasContinue = false;
        UIManager.Instance.hasReady = false;
        timeUp = false; 

        if (levelUP)
        {
            levelUP = false;
            CarLevelItem info = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
            UIManager.Instance.ShowAlert("You Reached New Ranking Level!\n" + info.grade);
            
        }
        // Entering Waiting builds the scene, so the level chosen by the previous RoundEnding is
        // the one loaded here.
        UpdateGameState(GameState.GameStateWaiting);
        while (!UIManager.Instance.hasReady)
        {
            yield return null;
        } 
    }

    IEnumerator RoundReadying()
    {

        UpdateGameState(GameState.GameStateReadying);
        // The country code is asked for only while it is still zero, so it is fetched at most once
        // unless it stays zero.
        if (PlayerCountryCode==0)
        {
            PlayerCountryCode = NativeBridge.GetCountryCode();
        } 
        carsController.GameBegin();
        yield return new WaitForSeconds(GameConfig.readyingTime); 
    }

    IEnumerator RoundPlaying()
    {

        UpdateGameState(GameState.GameStatePlaying);

        // DateTime.Now is taken before and after the wait. The absolute difference, rounded to
        // whole seconds, is sent as duration, so 42.6 seconds is sent as "43".
        DateTime gameBeginTime = System.DateTime.Now;

        //等到游戏结束的条件1：玩家死亡 2：只剩下玩家一个人存活
        while (!carsController.GameOver())
        {
            yield return null;
        } 

        DateTime now = System.DateTime.Now;
        TimeSpan ts1 = new TimeSpan(now.Ticks);
        TimeSpan ts2 = new TimeSpan(gameBeginTime.Ticks);
        TimeSpan sub = ts1.Subtract(ts2).Duration();
        var afParams = new Dictionary<string, string> {
                { "duration", Mathf.Round((float)sub.TotalSeconds) +string.Empty },
                { "player_win", carsController.Victory()?"yes":"no" },
                { "kill", GetKillNum() +string.Empty }
            };
        AppsFlyer.trackRichEvent("GameFinish", afParams);

    }

    IEnumerator RoundEnding()
    {

        // With two or more levels it draws again until the index differs from the saved one, so
        // the same level never plays twice in a row. With one level it keeps the saved index.
        int nextIndex = 0;
        if (levelScenes.Length>1)
        {
            do
            {
                //至少两个关卡切换，rand判断
                nextIndex = UnityEngine.Random.Range(0, levelScenes.Length);
            }
            while (nextIndex == SaveManager.Instance.scenesIndex);
        }
        else
        {
            nextIndex = SaveManager.Instance.scenesIndex;
        } 

        // Saving the index here makes the next CreateScene load this level.
        SaveManager.Instance.SaveScenesIndex(nextIndex);
        SaveManager.Instance.SaveKillCount(GetKillNum());  
        GameCenterManager.ReportScore(SaveManager.Instance.killCount);

        if (carsController.Victory())
        {
            int oldLevel = SaveManager.Instance.playerLevel; 
            int nextLevel = SaveManager.Instance.playerLevel+1;
            CarLevelItem nextItem = CarLevelItem.GetCarLevel(nextLevel);
            // When there is no entry for the next level, the player stays on the current one.
            if (nextItem==null)
            { 
                 
            }
            else
            {
                ladderUP = true;
                levelUP = nextItem.upgrade == 1;
                SaveManager.Instance.SavePlayerLevel(nextLevel);
            }

            // The victory camera stays on for three seconds. RoundResult turns it off again.
            victoryCm.SetActive(true);
            UpdateGameState(GameState.GameStateVictory);
            yield return new WaitForSeconds(3);
        }
        else
        {
            yield return null;
        }
    }

    IEnumerator RoundResult()
    {

        victoryCm.SetActive(false);
        UpdateGameState(GameState.GameStateResult);
        while (!UIManager.Instance.hasContinue) {
            yield return null;
        }
        AppsFlyer.trackRichEvent("ContinueClick", new Dictionary<string, string>() {});
    }

    /// <summary>
    /// Only Waiting has work of its own, which is rebuilding the scene. Every state is stored and
    /// forwarded to UIManager.
    /// </summary>
    void UpdateGameState(GameState state)
    {
        gameState = state;
        switch (state)
        {
            case GameState.GameStateWaiting:
                CreateScene();
                break;
            case GameState.GameStateReadying:

                break;
            case GameState.GameStatePlaying:

                break;
            case GameState.GameStateEnding:

                break;
            case GameState.GameStateResult:

                break;

        }
        UIManager.Instance.UpdateGameState(state);
    }

    void CreateScene()
    {
        if (scene != null)
        {
            Destroy(scene);
        }

        GameObject levelPrefab = levelScenes[SaveManager.Instance.scenesIndex];
        scene = Instantiate(levelPrefab);
        scene.transform.localPosition = Vector3.zero; 
        // Children of AiCars act as spawn markers.
        Transform aiTF = scene.transform.Find("AiCars");

        carsController = scene.AddComponent<CarsController>();
        List<Transform> removeArray = new List<Transform>();
        List<CarInfoItem> usedInfo = new List<CarInfoItem>();

        // The count is taken before the loop because each new AI car is parented under aiTF. With
        // 5 markers, children 0 to 4 stay markers, and the new cars become children 5 to 9.
        int aiCount = aiTF.childCount;
        for (int i = 0; i < aiCount; i++)
        {
            Transform carTF = aiTF.GetChild(i); 
            // AI cars start inactive. Activating them is left to CarsController.
            GameObject aiCarObj = Instantiate(aiCarPrefab, aiTF);
            aiCarObj.SetActive(false);
            aiCarObj.transform.localPosition = carTF.localPosition;
            AICar aiCar = aiCarObj.GetComponent<AICar>();
            aiCar.carsController = carsController;
            aiCar.carInfoItem = GetCarInfo(usedInfo); 
            // Random.Range with int bounds excludes the maximum, so IDs run from 1 to
            // carModelCount.
            aiCar.carModelID = UnityEngine.Random.Range(1, GameConfig.carModelCount+1);

            carsController.cars.Add(aiCarObj);
            removeArray.Add(carTF);
        }

        // Markers are destroyed only after the loop, so the child indices do not change while
        // spawning.
        foreach (Transform item in removeArray)
        {
            Destroy(item.gameObject);
        }

        // PlayerTemp supplies the player's position and starting rotation, then it is removed.
        Transform playerTF = scene.transform.Find("PlayerTemp");

        GameObject playerObj = Instantiate(playerCarPrefab, scene.transform);
        PlayerCar playerCar = playerObj.GetComponent<PlayerCar>();
        playerCar.carsController = carsController;
        playerCar.carModelID = SaveManager.Instance.playerCarID;  
        playerObj.transform.localPosition = playerTF.localPosition;
        playerCar.defaultRotate = playerTF.rotation.eulerAngles;
        Destroy(playerTF.gameObject);
        // The player is added to cars after every AI car and is also stored as playerCar.
        carsController.cars.Add(playerObj);
        carsController.playerCar = playerObj; 
        carsController.mapBox = scene.transform.Find("Map").gameObject;
    }

    /// <summary>
    /// Draws random entries until it finds one not yet used in this scene, so AI cars in one level
    /// get different entries. Each drawn entry has its killed count reset to zero, even when it is
    /// rejected.
    /// </summary>
    CarInfoItem GetCarInfo(List<CarInfoItem> usedInfo)
    {
        CarInfoItem item = null;
        do
        {
            item = CarInfoItem.items[UnityEngine.Random.Range(0, CarInfoItem.items.Length)];
            item.killed = 0;
        }
        while (usedInfo.Contains(item));
        usedInfo.Add(item);
        return item;
    }

    public void ChangePlayerCarModel()
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePlayerCarModel();
    }

    public void ChangePlayerCarSkin(bool next)
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePlayerCarSkin(next);
    }

    /// <summary>
    /// Steering input is ignored once CarsController reports the round as over.
    /// </summary>
    public void RotatePlayerCar(Vector3 direction)
    {
        if (!carsController.GameOver())
        {
            carsController.playerCar.GetComponent<PlayerCar>().DoRotate(direction);
        } 
    }

    public void RotateEndPlayerCar()
    {
        if (!carsController.GameOver())
        {
            carsController.playerCar.GetComponent<PlayerCar>().DoRotateEnd();
        } 
    }

    public bool Victory()
    {
        return carsController.Victory();
    }

    public int GetKillNum()
    {
        return GetKillCarInfo().Count;
    }

    public string GetKillerName()
    {
        return carsController.killerName;
    }

    public List<CarInfoItem> GetKillCarInfo()
    {
        return carsController.killCarInfoList;
    }
    public List<CarInfoItem> GetReportInfo()
    {
        return carsController.carInfoList;
    }

    /// <summary>
    /// Returns 1 on victory. Otherwise it returns one more than the number of entries left in cars.
    /// </summary>
    public int GetRank()
    {
        int carCount = carsController.cars.Count;
        if (carsController.Victory())
        {
            return 1;
        }

        return carCount + 1;
    }

    /// <summary>
    /// //玩家剩余的生命
    /// </summary>
    /// <returns>The left life.</returns>
    public int PlayerLeftLife()
    {
        return carsController.PlayerLeftLife();
    }

    public void SetPlayerLeftLife(int life)
    {
        carsController.SetPlayerLeftLife(life);
    }

    public void RemoveAds()
    {
        gameObject.GetComponent<PurchaseManager>().OnPurchaseClicked("No_Ads"); 
    }

    public void IAPRestore()
    {
        gameObject.GetComponent<PurchaseManager>().RestorePurchases();
    }

    public void DebugVictory()
    {
        carsController.DebugVictory();
    }

    /// <summary>
    /// Restarting by name works whether the loop was started by name or by reference, because
    /// StopAllCoroutines stops both kinds.
    /// </summary>
    public void DebugReload()
    {
        // Stops the loop and the round it waits on, however they were started.
        StopAllCoroutines();
        StartCoroutine("GameLoop");
    }
}
