/*
 * Shows kills, lives and the countdown from GameManager, refreshed every frame; life and timer
 * boxes are shown only in arena mode, and the timer pulses as it nears zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreUI : MonoBehaviour
{
    [Header("杀敌数")]
    public GameObject scoreGameObject;

    [Header("生命数父节点")]
    public GameObject lifeGameBoxObject;

    [Header("生命数")]
    public GameObject lifeGameObject;

    [Header("倒计时")]
    public GameObject timeObject;

    [Header("倒计时节点")]
    public GameObject timeStringObject;

    /// <summary>
    /// Last countdown value that got a pulse; it starts at 0, so a countdown already at 0 gets no
    /// pulse.
    /// </summary>
    int timeAnimation;

    // Use this for initialization
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        scoreGameObject.GetComponent<Text>().text = "kill: " + GameManager.Instance.GetKillNum();
        lifeGameObject.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        timeObject.GetComponent<Text>().text = GameManager.Instance.leftTime > 0 ? GameManager.Instance.leftTime + "" : "Time up";
        // Pulses once per new value at 5 or below, so 5, 4, 3, 2, 1 and 0 each pulse once, along
        // with any negative value.
        if(timeAnimation != GameManager.Instance.leftTime && GameManager.Instance.leftTime <= 5) {
            timeAnimation = GameManager.Instance.leftTime;
            Sequence mSequence = DOTween.Sequence();
            mSequence.Append(timeObject.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.1f));
            mSequence.Append(timeObject.transform.DOScale(new Vector3(1, 1, 1), 0.9f).SetEase(Ease.OutQuart));
        }
    }

    private void OnEnable() {
        bool isArena = GameManager.Instance.gameMode == GameMode.GameModeArena1;
        lifeGameBoxObject.SetActive(isArena);
        timeStringObject.SetActive(isArena);

        lifeGameObject.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        // Shows the full arena time until the next Update rewrites it.
        timeObject.GetComponent<Text>().text = GameConfig.arenaTime + "";
    }
}
