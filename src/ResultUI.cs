/*
 * Shows the round's rank, kills and coin reward on the result page, and banks the reward as soon
 * as the page starts. A rewarded video can double the reward: RewardAction starts it, Update polls
 * the result, and DoubleIcon adds the same amount again. Any rank other than first hides the
 * continue button for 1.8 s.
 */
using DG.Tweening;
using UnityEngine;

public class ResultUI : MonoBehaviour
{
	[Header("继续")]
	public GameObject continueBtn;

	[Header("激励视频")]
	public GameObject rewardAdBtn;

	[Header("排名")]
	public GameObject rankText;

	[Header("杀敌数")]
	public GameObject killText;

	[Header("被杀者名字")]
	public GameObject killerText;

	[Header("积分面板")]
	public GameObject scorePannel;

	[Header("滚动内容")]
	public GameObject scrollContent;

	[Header("底部布局")]
	public Transform bottomPannel;

	[Header("金币")]
	public GameObject iconObj;

	private bool waitingReward;

	private int iconNum;

	private void Start()
	{
		int rank = GameManager.Instance.GetRank();
		int killNum = GameManager.Instance.GetKillNum();
		StatServer.Instance.EndGame(1, rank);
		// The round's coins are the score of the player's rank; the waiting page counts the change up.
		iconNum = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel).LevelScore();
		SaveManager.Instance.coinChangeValue = iconNum;
		SaveManager.Instance.SaveCoinCount(SaveManager.Instance.coinCount + iconNum);
		iconObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty + iconNum;
		rankText.GetComponent<UnityEngine.UI.Text>().text = string.Empty + rank;
		killText.GetComponent<UnityEngine.UI.Text>().text = string.Empty + killNum;
		if (NativeBridge.ISIphoneX())
		{
			bottomPannel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 761f, 0f);
		}
		// Only first place sees the continue button at once.
		if (rank != 1)
		{
			continueBtn.SetActive(false);
			Invoke("DelayShowContinueBtn", 1.8f);
		}
	}

	private void Update()
	{
		if (waitingReward)
		{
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

	private void DelayShowContinueBtn()
	{
		continueBtn.SetActive(true);
	}

	private void DoubleIcon(float delay = 0f)
	{
		// Only iconNum is added here because Start already banked the first share: a 50-coin round
		// ends with 100 coins added, and the label changes from 50 to 100.
		SaveManager.Instance.coinChangeValue = 2 * iconNum;
		SaveManager.Instance.SaveCoinCount(SaveManager.Instance.coinCount + iconNum);
		rewardAdBtn.SetActive(false);
		Sequence sequence = DOTween.Sequence();
		// The label text swaps while the icon is shrunk to 0, then it pops to 1.3x and settles at
		// 1x.
		sequence.Append(iconObj.transform.DOScale(0f, 0.15f).SetDelay(delay).OnComplete(delegate
		{
			iconObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty + iconNum * 2;
		}));
		sequence.Append(iconObj.transform.DOScale(1.3f, 0.2f));
		sequence.Append(iconObj.transform.DOScale(1f, 0.1f));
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
		waitingReward = true;
	}
}
