/*
 * Swaps full-screen UI pages as the game state changes: it instantiates prefab copies, destroys
 * the copies no longer wanted, and picks the normal or arena variant from GameManager's game mode.
 * activeUIList holds the live copies, and UpdateUIActive reconciles it against the wanted set by
 * object name. The arena list, reward view and pick-car view sit over the waiting page found in
 * that list, hiding it and restoring it. Loading, completion and alert popups all go through the
 * HUDUI component on the hud object.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [Header("等待页")]
    public GameObject waitingPrefab;
    [Header("即将开始页")]
    public GameObject readyingPrefab;
    [Header("胜利页")]
    public GameObject victoryPrefab;
    [Header("积分页")]
    public GameObject scorePrefab;
    [Header("竞技场积分页")]
    public GameObject arenaScorePrefab;
    [Header("结果页面")]
    public GameObject resultPrefab;
    [Header("设置页面")]
    public GameObject settingPrefab;
    [Header("竞技场结果页面")]
    public GameObject arenaResultPrefab;
    [Header("选择车型页面")]
    public GameObject pickCarObj;
    [Header("车方向接收事件页面")]
    public GameObject playerEventObj;
    [Header("loading")]
    public GameObject hud;
    /// <summary>
    /// 用户点击了开始游戏---所有人都准备好了进入流程
    /// </summary>
    [HideInInspector]
    public bool hasReady = false;
    [HideInInspector]
    public bool hasContinue = false;
    GameObject arenaListObj;
    GameObject arenaRewardObj;
    /// <summary>
    /// Copies created by UpdateUIActive. Each copy carries its prefab's name, which is the key used
    /// to match it against the next wanted set.
    /// </summary>
    List<GameObject> activeUIList = new List<GameObject>();

    public static UIManager Instance { get; private set; }

    void Awake()
    {
        // Each Awake overwrites Instance, so other scripts reach the most recently awakened
        // UIManager.
        Instance = this;
    }
    
    public void UpdateGameState(GameState state)
    {
        // A state not listed here leaves the current pages untouched.
        switch (state)
        {
            case GameState.GameStateWaiting:
                UpdateUIActive(new List<GameObject>() { waitingPrefab });
                break;
            case GameState.GameStateReadying:
                // Example in normal mode: going from Waiting to Readying destroys the waiting copy
                // and creates the readying and score copies. Going on to Playing keeps the score
                // copy and destroys only the readying copy.
                UpdateUIActive(new List<GameObject>() { readyingPrefab, GetScorePrefab() });
                break;
            case GameState.GameStatePlaying:
                UpdateUIActive(new List<GameObject>() { GetScorePrefab() });
                break;
            case GameState.GameStateVictory:
                UpdateUIActive(new List<GameObject>() { victoryPrefab, GetScorePrefab()});
                break;
            case GameState.GameStateResult:
                UpdateUIActive(new List<GameObject>() { GetResultPrefab(), GetScorePrefab()});
                break;
        }
    }

    private GameObject GetScorePrefab()
    {
        // Any mode other than GameModeNormal gets the arena variant.
        return GameManager.Instance.gameMode == GameMode.GameModeNormal ? scorePrefab : arenaScorePrefab;
    }

    private GameObject GetResultPrefab()
    {
        return GameManager.Instance.gameMode == GameMode.GameModeNormal ? resultPrefab : arenaResultPrefab;
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    /// <param name="actives">需要展示的UI</param>
    void UpdateUIActive(List<GameObject> actives)
    {
        // Live copies still wanted are collected here. Every other live copy is destroyed.
        List<GameObject> activeResidue = new List<GameObject>();
        for (int i = 0; i < activeUIList.Count; i++)
        {
            var one = activeUIList[i];
            var isFound = false;
            for (int j = 0; j < actives.Count; j++)
            {
                if (actives[j].name.Equals(one.name))
                {
                    isFound = true;
                    // Removing the matched prefab from actives leaves only prefabs that still need
                    // a new copy for the second loop. This mutates the caller's list, which is
                    // safe because every caller passes a fresh list.
                    actives.RemoveAt(j);
                    break;
                }
            }
            if (!isFound)
            {
                Destroy(one);
            }
            else
            {
                activeResidue.Add(one);
            }
        }
        activeUIList = new List<GameObject>(activeResidue);
        // 剩下的
        for (int j = 0; j < actives.Count; j++)
        {
            GameObject active = actives[j];
            GameObject obj = Instantiate(active);
            // Instantiate appends "(Clone)" to the name. Restoring the prefab name keeps name
            // matching working on the next call.
            obj.name = active.name;
            activeUIList.Add(obj);
        }
    }

    /// <summary>
    /// 切换正在加载
    /// </summary>
    /// <param name="show"></param>
    public void ToggleLoading(bool show)
    {
        hud.GetComponent<HUDUI>().ToggleVisible(show, HUDCategory.HUDCategoryWaiting, string.Empty);
    }
    /// <summary>
    /// 显示完成
    /// </summary>
    public void ShowHud(HUDCategory category)
    {
        hud.GetComponent<HUDUI>().ToggleVisible(true, category, string.Empty);
    }
    /// <summary>
    /// 弹出弹窗
    /// </summary>
    /// <param name="content"></param>
    public void ShowAlert(string content)
    {
        hud.GetComponent<HUDUI>().ToggleVisible(true, HUDCategory.HUDCategoryAlert, content);
    }

    public void ShowArenaList()
    {
        // Nothing opens unless a waiting page copy is live.
        var waitingUI = GetWaitingUI();
        if (waitingUI != null)
        {
            waitingUI.gameObject.SetActive(false);
            arenaListObj = Instantiate(Resources.Load<GameObject>("Prefab/UI/ArenaList"));
        }
    }
    /// <summary>
    /// 关闭竞技场
    /// </summary>
    public void CloseArenaList()
    {
        var waitingUI = GetWaitingUI();
        if (waitingUI != null)
        {
            waitingUI.gameObject.SetActive(true);
            // Destroy is only reached while the waiting page is live, matching the condition in
            // ShowArenaList.
            Destroy(arenaListObj);
        }
    }
    /// <summary>
    /// 显示奖励页面
    /// </summary>
    public void ShowRewardView()
    {
        // Requires an open arena list from ShowArenaList, because arenaListObj is used without a
        // check.
        arenaListObj.SetActive(false);
        arenaRewardObj = Instantiate(Resources.Load<GameObject>("Prefab/UI/RewardAD"));
    }
    /// <summary>
    /// 关闭奖励页面
    /// </summary>
    public void CloseRewardView(bool doContinue)
    {
        Destroy(arenaRewardObj);
        // When true, both the reward view and the arena list close. When false, the arena list is
        // shown again.
        if (doContinue)
        {
            Destroy(arenaListObj);
        }
        else
        {
            arenaListObj.SetActive(true);
        }
    }
    /// <summary>
    /// 显示复活时间   
    /// </summary>
    public void ShowReviveTime()
    {
        // The copy is not stored in any field, so nothing in this class destroys it.
        Instantiate(Resources.Load<GameObject>("Prefab/UI/ReviveTime"));
    }
    /// <summary>
    /// 展示选择车子
    /// </summary>
    public void TogglePickCarView()
    {
        // The waiting page and playerEventObj then take the opposite visibility to the pick-car
        // view.
        pickCarObj.SetActive(!pickCarObj.activeInHierarchy);
        var waitingUI = GetWaitingUI();
        if (waitingUI != null)
        {
            waitingUI.gameObject.SetActive(!pickCarObj.activeInHierarchy);
            playerEventObj.SetActive(!pickCarObj.activeInHierarchy);
        }
    }

    private WaitingUI GetWaitingUI()
    {
        // Returns the first live copy that has a WaitingUI component, or null when there is none.
        for (int j = 0; j < activeUIList.Count; j++)
        {
            var waitingUI = activeUIList[j].GetComponent<WaitingUI>();
            if (waitingUI != null)
            {
                return waitingUI;
            }
        }
        return null;
    }
    /// <summary>
    /// 删除ui
    /// </summary>
    public void DebugDestoryAllUI()
    {
        for (int i = 0; i < activeUIList.Count; i++)
        {
            Destroy(activeUIList[i]);
        }
        if (arenaListObj != null)
        {
            Destroy(arenaListObj);
        }
        // Unity's bool conversion is false for both a null object and a destroyed one.
        if (arenaRewardObj)
        {
            Destroy(arenaRewardObj);
        }
        pickCarObj.SetActive(false);
        // Destroy does not remove entries from the list, so it is replaced with an empty one.
        activeUIList = new List<GameObject>();
    }
}
