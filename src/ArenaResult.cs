/*
 * Shows the end-of-round arena report and pays the round's coins. Start rebuilds the scroll list
 * with one hidden row per report entry, finds the player's rank, reports it to StatServer and
 * saves the coins at once. Update then re-sorts the report every frame, fills the rows it finds by
 * name ("Item" + index) and enables the reward-ad button only while a video is loaded.
 * RewardAction starts the video and sets waitingReward, which Update polls; a result of 1 runs
 * DoubleIcon, which pays the coins a second time. The panel shows at once on victory and after one
 * second otherwise.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaResult : MonoBehaviour
{
    [Header("内容面板")]
    public GameObject pannelObj;
    [Header("滚动视图")]
    public GameObject scrollContent;
    [Header("杀手名字")]
    public GameObject killerObj;
    [Header("继续")]
    public GameObject continueBtn;
    [Header("激励视频")]
    public GameObject rewardAdBtn;
    [Header("金币")]
    public GameObject iconObj;

    /// <summary>
    /// Set by RewardAction; Update clears it when the ad result is 1 or 2, and only 1 leads to
    /// doubling.
    /// </summary>
    private bool waitingReward = false;
    /// <summary>
    /// Coins earned this round, set once in Start; DoubleIcon adds the same amount again.
    /// </summary>
    private int iconNum = 0;


    void Start()
    {
        // One-based rank of the player after sorting; it stays 1 if no entry has isPlayer set.
        int top = 1;
        int count = scrollContent.transform.childCount;
        // Goes from the last child down because DestroyImmediate detaches each child at once and
        // shifts the indices of the rest.
        for (int i = count - 1; i >= 0; i--)
        {
            DestroyImmediate(scrollContent.transform.GetChild(i).gameObject);
        }
        var infoItems = GameManager.Instance.GetReportInfo();
        // Uses the same comparer as Update, so the rank found here matches the row order shown on
        // screen.
        infoItems.Sort(CompareByKilled);
        var prefab = Resources.Load<GameObject>("Prefab/UI/Item/ReportItem");
        for (int i = 0; i < infoItems.Count; i++)
        {
            // Rows start hidden and are named Item0, Item1 and so on, because Update finds and
            // fills them by those names.
            var obj = GameObject.Instantiate(prefab,scrollContent.transform );
            obj.SetActive(false);
            obj.name = "Item" + i;
            if (infoItems[i].isPlayer)
            {
                // For example, if the player sorts third, i is 2 and top becomes 3.
                top = i + 1;
            }
        }

        //隐藏内容面板
        pannelObj.SetActive(false);
        //胜利直接弹出
        if (GameManager.Instance.Victory())
        {
            pannelObj.SetActive(true);
        }
        //失败延时弹出
        else
        {
            StartCoroutine(DelayVisiblePannel());
        }

        StatServer.Instance.EndGame(2, top);
        // The round's coins are the score of the player's rank; the waiting page counts the change up.
        iconNum = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel).LevelScore();
        SaveManager.Instance.coinChangeValue = iconNum;
        // The base coins are saved here, before any ad, so the player keeps them even without
        // watching one.
        SaveManager.Instance.SaveCoinCount(SaveManager.Instance.coinCount + iconNum);
        iconObj.GetComponent<Text>().text = "" + iconNum;
    }

    IEnumerator DelayVisiblePannel()
    {
        yield return new WaitForSeconds(1.0f);
        pannelObj.SetActive(true);
    }

    void Update()
    {
        var items = new List<CarInfoItem>(GameManager.Instance.GetReportInfo());
        items.Sort(CompareByKilled);

        var grid = scrollContent.GetComponent<GridLayoutGroup>();
        // Height is rows times cell height; for example, 8 entries with 100-unit cells give 800.
        scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, items.Count * grid.cellSize.y);
        grid.constraintCount = items.Count;
        var count = scrollContent.transform.childCount;

        // Loops over the rows built in Start: rows beyond the current entry count are hidden, and
        // entries beyond the row count get no row.
        for (int i = 0; i < count; i++)
        {
            var child = scrollContent.transform.Find("Item" + i);
            if (i < items.Count)
            {
                child.gameObject.SetActive(true);
                var carInfo = items[i];
                // 国旗
                child.Find("Country").GetComponent<Image>().sprite = 
                    Resources.Load<Sprite>("UI/Guoqi/" + carInfo.Country);
                var name = child.Find("Name").GetComponent<Text>();
                var rank = child.Find("Rank").GetComponent<Text>();
                var killed = child.Find("Killed").GetComponent<Text>();
                var selfIcon = child.Find("Bg");
                name.text = carInfo.Name;
                rank.text = (i + 1) + "";
                killed.text = carInfo.killed + "";
                if (carInfo.isPlayer)
                {
                    // The player's row is drawn in yellow with its Bg highlight shown; every other
                    // row is white with Bg hidden.
                    name.color = new Color(1.0f, 0.9019607f, 0.01568628f);
                    rank.color = name.color;
                    killed.color = name.color;
                    selfIcon.gameObject.SetActive(true);
                }
                else
                {
                    name.color = Color.white;
                    rank.color = name.color;
                    killed.color = name.color;
                    selfIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            
        }

        //激励广告
        if (AdsManager.Instance.IsRewardVideoLoaded())
        {
            rewardAdBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Common/reward1_btn_nor");
            rewardAdBtn.GetComponent<Button>().enabled = true;
        }
        else
        {
            rewardAdBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Common/reward1_btn_dis");
            rewardAdBtn.GetComponent<Button>().enabled = false;
        }

        if (waitingReward)
        {
            // A result of 1 doubles the coins after a 0.5 s delay, 2 only ends the wait, and any
            // other value keeps polling.
            if (AdsManager.Instance.GetRewardResult() == 1)
            {
                waitingReward = false;
                DoubleIcon(0.5f);
            }
            else if (AdsManager.Instance.GetRewardResult() == 2)
            {
                waitingReward = false;
            }
        }

    }

    /// <summary>
    /// Ranks by more kills first; on equal kills, the smaller lastUpdateKillTime comes first. For
    /// example, two cars with 5 kills at times 9.5 and 12.0 are ordered 9.5, then 12.0.
    /// </summary>
    private int CompareByKilled(CarInfoItem carInfo1, CarInfoItem carInfo2)
    {
        if(carInfo1.killed != carInfo2.killed)
        {
            return carInfo2.killed.CompareTo(carInfo1.killed);
        }
        return carInfo1.lastUpdateKillTime.CompareTo(carInfo2.lastUpdateKillTime);
    }

    private void DoubleIcon(float delay = 0)
    {
        // The change shown is twice the base, but only one more base amount is saved because Start
        // already saved the first. For example, with iconNum 50, Start saves +50, this saves +50
        // more, and the change reads 100.
        SaveManager.Instance.coinChangeValue = 2 * iconNum;
        SaveManager.Instance.SaveCoinCount(SaveManager.Instance.coinCount + iconNum);
        //激励视频按钮
        rewardAdBtn.SetActive(false);
        //翻倍金币
        Sequence seq = DOTween.Sequence();
        // Shrinks the coin text to nothing after the delay, swaps in the doubled number while it
        // is hidden, then pops it to 1.3 and settles it at 1.
        seq.Append(iconObj.transform.DOScale(0, 0.15f).SetDelay(delay).OnComplete(() =>
        {
            iconObj.GetComponent<Text>().text = "" + iconNum * 2;
        }));
        seq.Append(iconObj.transform.DOScale(1.3f, 0.2f));
        seq.Append(iconObj.transform.DOScale(1, 0.1f));

        // Moves the continue button to a fixed spot now that the reward button is hidden.
        continueBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 69, 0);

        // Skips the interstitial ad and sets hasContinue, as ContinueAction does.
        GameManager.Instance.dontShowInterstitial = true;
        UIManager.Instance.hasContinue = true;
    }

   
    public void ContinueAction()
    {
        UIManager.Instance.hasContinue = true;
    }

    public void RemoveAdsAction()
    {
        GameManager.Instance.RemoveAds();
    }

    public void RewardAction()
    {
        AdsManager.Instance.ShowRewardVideo();
        // The flag is set after the video starts, and Update polls the result from the next frame
        // on.
        waitingReward = true;
    }

}
