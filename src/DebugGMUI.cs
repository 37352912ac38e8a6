/*
 * A debug panel that copies save values into input fields, writes edited values back through
 * SaveManager, and then reloads the game or rebuilds the UI so the new values take effect.
 * OpenDebug toggles the items panel and fills the fields only when the panel becomes visible.
 * Every action except OpenDebug closes the panel again. The paid-status label is refreshed every
 * frame from PurchaseManager.isNoAds.
 */
using UnityEngine;

public class DebugGMUI : MonoBehaviour
{
	public GameObject levelObj;

	public GameObject itemsObj;

	public GameObject removeAdBtn;

	public GameObject playerLevelObj;

	public GameObject coinObj;

	public GameObject proxyObj;

	public GameObject levelTipObj;

	private void Start()
	{
		levelTipObj.GetComponent<UnityEngine.UI.Text>().text = "地图编号(0~" + (GameManager.Instance.levelScenes.Length - 1) + ")";
	}

	private void Update()
	{
		removeAdBtn.GetComponentInChildren<UnityEngine.UI.Text>().text = ((!PurchaseManager.isNoAds) ? "未付费" : "已付费");
	}

	public void OpenDebug()
	{
		itemsObj.SetActive(!itemsObj.activeInHierarchy);
		if (itemsObj.activeInHierarchy)
		{
			levelObj.GetComponent<UnityEngine.UI.InputField>().text = string.Empty + SaveManager.Instance.scenesIndex;
			playerLevelObj.GetComponent<UnityEngine.UI.InputField>().text = string.Empty + SaveManager.Instance.playerLevel;
			coinObj.GetComponent<UnityEngine.UI.InputField>().text = string.Empty + SaveManager.Instance.coinCount;
			proxyObj.GetComponent<UnityEngine.UI.InputField>().text = SaveManager.Instance.debugProxyAddress;
		}
	}

	public void LevelChangeAction()
	{
		itemsObj.SetActive(false);
		string text = levelObj.GetComponent<UnityEngine.UI.InputField>().text;
		// Empty input does nothing; non-numeric text makes int.Parse throw before anything is
		// saved.
		if (text != string.Empty && text != null && text.Length > 0)
		{
			int index = int.Parse(text);
			SaveManager.Instance.SaveScenesIndex(index);
			GameManager.Instance.DebugReload();
		}
	}

	public void PlayerLevelChangeAction()
	{
		itemsObj.SetActive(false);
		string text = playerLevelObj.GetComponent<UnityEngine.UI.InputField>().text;
		if (text != string.Empty && text != null && text.Length > 0)
		{
			int level = int.Parse(text);
			SaveManager.Instance.SavePlayerLevel(level);
			GameManager.Instance.DebugReload();
		}
	}

	public void PlayerCoinAction()
	{
		itemsObj.SetActive(false);
		string text = coinObj.GetComponent<UnityEngine.UI.InputField>().text;
		if (text != string.Empty && text != null && text.Length > 0)
		{
			int val = int.Parse(text);
			SaveManager.Instance.SaveCoinCount(val);
			// Coins need no reload: all UI is destroyed and rebuilt for the current game state so
			// the labels show the new count.
			UIManager.Instance.DebugDestoryAllUI();
			UIManager.Instance.UpdateGameState(GameManager.Instance.gameState);
		}
	}

	public void DeleteAllData()
	{
		itemsObj.SetActive(false);
		// Clears every PlayerPrefs key, not only the ones SaveManager writes, then reloads.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		GameManager.Instance.DebugReload();
	}

	public void VictoryAction()
	{
		itemsObj.SetActive(false);
		if (GameManager.Instance.gameState == GameState.GameStatePlaying)
		{
			GameManager.Instance.DebugVictory();
		}
	}

	public void RemoveAdsAction()
	{
		// Both branches leave the banner matching the new state: a paid flag becomes false and the
		// banner is shown, an unpaid flag becomes true and the banner is hidden; the result is
		// then stored under noads.
		if (PurchaseManager.isNoAds)
		{
			PurchaseManager.isNoAds = !PurchaseManager.isNoAds;
			AdsManager.Instance.SwitchBanner(!PurchaseManager.isNoAds);
		}
		else
		{
			AdsManager.Instance.SwitchBanner(PurchaseManager.isNoAds);
			PurchaseManager.isNoAds = !PurchaseManager.isNoAds;
		}
		PlayerPrefs.SetString("noads", (!PurchaseManager.isNoAds) ? "false" : "true");
		itemsObj.SetActive(false);
	}

	public void SetProxyAddress()
	{
		SaveManager.Instance.debugProxyAddress = proxyObj.GetComponent<UnityEngine.UI.InputField>().text;
		itemsObj.SetActive(false);
	}
}
