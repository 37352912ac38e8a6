/*
 * Keeps player settings and progress in public fields. Awake loads each field from PlayerPrefs,
 * falling back to the field's initializer value when its key is absent. Most Save methods replace
 * the field and write it back under the same key that Awake reads, so memory and storage stay
 * matched. SaveKillCount adds to the total instead of replacing it. Instance is assigned in Awake,
 * so it stays null until this component has woken.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance { get; private set; }
    /// <summary>
    /// 禁用震动
    /// </summary>
    [Header("禁用震动")]
    public bool disableShake;
    /// <summary>
    /// 场景索引
    /// </summary>
    [Header("场景索引")]
    public int scenesIndex;
    /// <summary>
    /// 杀敌数
    /// </summary>
    [Header("总杀敌数")]
    public int killCount;
    /// <summary>
    /// 金币数量
    /// </summary>
    [Header("金币总数")]
    public int coinCount;
    [HideInInspector]
    public int coinChangeValue;
    /// <summary>
    /// 玩家皮肤
    /// </summary>
    [Header("玩家皮肤1-10（废弃，用playerCarID）")]
    public int playerSkin = 1;
    /// <summary>
    /// 玩家已选中的车
    /// </summary>
    [Header("玩家车id")]
    public int playerCarID = 1;
    /// <summary>
    /// 玩家已解锁车
    /// </summary>
    [Header("玩家已解锁车id，逗号间隔")]
    public string playerUnlockCar = string.Empty;
    /// <summary>
    /// 玩家等级
    /// </summary>
    [Header("玩家等级")]
    public int playerLevel = 1;
    /// <summary>
    /// 玩家名字
    /// </summary>
    [Header("玩家名字")]
    public string playerName =string.Empty;
    [Header("玩家uid")]
    public string uid = string.Empty;
    public string loginTime = string.Empty;
    [HideInInspector]
    public string debugProxyAddress = string.Empty;
    /// <summary>
    /// 初始化内存数据
    /// </summary>
    private void Awake()
    {
        Instance = this;
        playerSkin = PlayerPrefs.GetInt("palyerCarSkin", playerSkin);
        playerLevel = PlayerPrefs.GetInt("playerCarLevel", playerLevel);
        playerName = PlayerPrefs.GetString("playerName", playerName);
        // The bool is stored as an int: 1 means disabled, and any other stored number reads back
        // as false.
        disableShake = PlayerPrefs.GetInt("disableShake", disableShake ? 1 : 0) == 1;
        scenesIndex = PlayerPrefs.GetInt("scenesIndex", scenesIndex);
        // Stored indexes above 14 reset to 0, so a saved 15 loads as 0; values of 14 or less are
        // kept.
        if(scenesIndex > 14)
        {
            scenesIndex = 0;
        }
        killCount = PlayerPrefs.GetInt("killCount", killCount);
        loginTime = PlayerPrefs.GetString("loginTime", loginTime);
        // On a first run no time is stored yet. SaveLoginTime writes the current local time but
        // does not set the field, so the value is read back from PlayerPrefs.
        if(string.IsNullOrEmpty(loginTime))
        {
            SaveLoginTime();
            loginTime = PlayerPrefs.GetString("loginTime", loginTime);
        }
        coinCount = PlayerPrefs.GetInt("coinCount", coinCount);
        playerCarID = PlayerPrefs.GetInt("playerCarID", playerCarID);
        playerUnlockCar = PlayerPrefs.GetString("playerUnlockCar", playerUnlockCar);
        uid = PlayerPrefs.GetString("uid", uid);
    }
    /// <summary>
    /// 保存皮肤
    /// </summary>
    /// <param name="value"></param>
    public void SavePlayerSkin(int value)
    {
        playerSkin = value;
        PlayerPrefs.SetInt("palyerCarSkin", playerSkin);
    }
    /// <summary>
    /// 保存玩家等级
    /// </summary>
    /// <param name="value"></param>
    public void SavePlayerLevel(int value)
    {
        playerLevel = value;
        PlayerPrefs.SetInt("playerCarLevel", playerLevel);
    }
    /// <summary>
    /// 保存玩家名字
    /// </summary>
    /// <param name="value"></param>
    public void SavePlayerName(string value)
    {
        playerName = value;
        PlayerPrefs.SetString("playerName", playerName);
    }
    /// <summary>
    /// 保存震动
    /// </summary>
    /// <param name="value"></param>
    public void SaveShake(bool value)
    {
        disableShake = value;
        PlayerPrefs.SetInt("disableShake", disableShake ? 1 : 0);
    }
    /// <summary>
    /// 保存进度
    /// </summary>
    /// <param name="value"></param>
    public void SaveScenesIndex(int value)
    {
        scenesIndex = value;
        PlayerPrefs.SetInt("scenesIndex", scenesIndex);
        
    }


    /// <summary>
    /// 保存杀敌数
    /// </summary>
    public void SaveKillCount(int value)
    {
        // Adds to the running total instead of overwriting it: a killCount of 10 with a value of 3
        // stores 13.
        killCount += value;
        PlayerPrefs.SetInt("killCount", killCount);
    }
    /// <summary>
    /// 保存登录时间
    /// </summary>
    public void SaveLoginTime()
    {
        // Stores DateTime.Now as text in the current culture's format; the loginTime field is left
        // unchanged.
        PlayerPrefs.SetString("loginTime", System.DateTime.Now.ToString());
    }
    /// <summary>
    /// 保存金币数量
    /// </summary>
    /// <param name="value"></param>
    public void SaveCoinCount(int value)
    {
        coinCount = value;
        PlayerPrefs.SetInt("coinCount", coinCount);
    }
    /// <summary>
    /// 保存玩家车ID
    /// </summary>
    public void SavePlayerCarID(int value)
    {
        playerCarID = value;
        PlayerPrefs.SetInt("playerCarID", playerCarID);
    }
    /// <summary>
    /// Stores the comma-separated list of unlocked car ids exactly as given; nothing here parses or
    /// checks it.
    /// </summary>
    public void SavePlayerUnlockCar(string value)
    {
        playerUnlockCar = value;
        PlayerPrefs.SetString("playerUnlockCar", playerUnlockCar);
    }

    /// <summary>
    /// Replaces the uid in memory and in PlayerPrefs; Awake loads it back on the next launch.
    /// </summary>
    public void SaveUid(string value)
    {
        uid = value;
        PlayerPrefs.SetString("uid", uid);
    }
}
