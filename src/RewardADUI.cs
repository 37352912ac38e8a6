/*
 * Lets the player watch a rewarded ad before an arena game: the watch button follows ad
 * availability each frame, and once the ad finishes the game starts with a life count chosen by
 * the ad result.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardADUI : MonoBehaviour
{
    public GameObject watchBtn;

    bool waitingReward;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(AdsManager.Instance.IsRewardVideoLoaded()) {
            watchBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Common/life2_btn_nor");
            watchBtn.GetComponent<Button>().enabled = true;
        } else  {
            watchBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Common/life2_btn_dis");
            watchBtn.GetComponent<Button>().enabled = false;
        }

        if(waitingReward) {
            // Polled every frame after YesAction; result 1 starts with 2 lives, result 2 with 1
            // life, and any other value keeps waiting.
            if(AdsManager.Instance.GetRewardResult() == 1) {
                waitingReward = false;
                BeginGame(2);
            } else if(AdsManager.Instance.GetRewardResult() == 2) {
                waitingReward = false;
                BeginGame(1);
            }
        }
    }

    public void YesAction() {
        StatServer.Instance.AdVideo(1);
        AdsManager.Instance.ShowRewardVideo();
        waitingReward = true;
    }

    public void CloseAction() {
        UIManager.Instance.CloseRewardView(false);
    }

    public void NoAction() {
        BeginGame(1);
    }

    /// <summary>
    /// Sets the life count and resets the arena timer, then raises hasReady last.
    /// </summary>
    void BeginGame(int life) {
        StatServer.Instance.BeginGame(2);
        UIManager.Instance.CloseRewardView(true);
        GameManager.Instance.SetPlayerLeftLife(life);
        GameManager.Instance.leftTime = GameConfig.arenaTime;
        UIManager.Instance.hasReady = true;
    }
}
