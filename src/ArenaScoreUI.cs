/*
 * Drives the in-match arena HUD. Each frame it shows the player's lives and time left, sorts a
 * copy of the report info by kills and fills three fixed top slots. A fourth slot shows the
 * player's row only when the player ranks below third. Both slot backgrounds are loaded in Start,
 * and the player's slot gets the second sprite and red text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaScoreUI : MonoBehaviour
{

    public GameObject timeObj;
    public GameObject lifeObj;

    public GameObject top1Obj;
    public GameObject top2Obj;
    public GameObject top3Obj;
    public GameObject topSelfObj;

    /// <summary>
    /// Loaded once in Start; UpdateItemByTop picks one of these per slot.
    /// </summary>
    private Sprite defaultTopBg;
    private Sprite selfTopBg;

    // Start is called before the first frame update
    void Start()
    {
        defaultTopBg = Resources.Load<Sprite>("UI/Common/round_bg1");
        selfTopBg = Resources.Load<Sprite>("UI/Common/round_bg2");
    }

    // Update is called once per frame
    void Update()
    {
        lifeObj.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        timeObj.GetComponent<Text>().text = GameManager.Instance.leftTime > 0 ? "Time: " + GameManager.Instance.leftTime : "Time up";
        var items = new List<CarInfoItem>(GameManager.Instance.GetReportInfo());
        items.Sort(CompareByKilled);

        // Zero-based rank of the player; it stays 0 when no entry has isPlayer set, so the first
        // slot is then highlighted.
        int selfTop = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].isPlayer)
            {
                selfTop = i;
            }
        }

        UpdateItemByTop(items, 0, top1Obj, 0 == selfTop);
        UpdateItemByTop(items, 1, top2Obj, 1 == selfTop);
        UpdateItemByTop(items, 2, top3Obj, 2 == selfTop);

        // For example, a player ranked fifth has selfTop 4, and the fourth slot shows "5." and
        // their name.
        if (selfTop > 2)
        {
            UpdateItemByTop(items, selfTop, topSelfObj, true);
            topSelfObj.SetActive(true);
        }
        else
        {
            topSelfObj.SetActive(false);
        }
            
            
    }

    private void OnEnable()
    {
        lifeObj.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        // Fills the texts as soon as the HUD is enabled, before the first Update; only Update
        // shows "Time up".
        timeObj.GetComponent<Text>().text = "Time: " + GameManager.Instance.leftTime; 
    }

    private int CompareByKilled(CarInfoItem carInfo1, CarInfoItem carInfo2)
    {
        if (carInfo1.killed != carInfo2.killed)
        {
            return carInfo2.killed.CompareTo(carInfo1.killed);
        }
        return carInfo1.lastUpdateKillTime.CompareTo(carInfo2.lastUpdateKillTime);
    }

    /// <summary>
    /// Slots past the end of the list show "-" and "0"; for example, with 2 entries, slot index 2
    /// reads "3.-". The name colour always follows the kill colour.
    /// </summary>
    private void UpdateItemByTop(List<CarInfoItem> carInfoItems, int top, GameObject topObj, bool isPlayer)
    {
        var topName = topObj.transform.Find("Name").GetComponent<Text>();
        var topKill = topObj.transform.Find("Kill").GetComponent<Text>();
        var bg = topObj.GetComponent<Image>();
        var carInfo = carInfoItems.Count > top ? carInfoItems[top] : null;
        var name = carInfo != null ? carInfo.Name : "-";
        var killed = carInfo != null ? carInfo.killed + "" : "0";
        topName.text = (top + 1) + "." + name;
        topKill.text = killed;
        if (isPlayer)
        {
            bg.sprite = selfTopBg;
            topKill.color = new Color(0.6627451f, 0.1490196f, 0.1490196f);
        }
        else
        {
            bg.sprite = defaultTopBg;
            topKill.color = Color.white;
        }
        topName.color = topKill.color;
    }
}
