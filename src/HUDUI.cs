/*
 * Drives one overlay that shows a spinning wait indicator, a success or failure mark that hides
 * itself after 1.2 s, or an alert box. Callers go through ToggleVisible, which records the
 * category before activating the object so that OnEnable can decide whether UI input stays on.
 * Hiding the overlay turns input back on in OnDisable. Alerts that arrive while an alert is
 * visible are queued, and AlertOKAction shows them in arrival order before closing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HUDUI : MonoBehaviour
{
	private HUDCategory category;

	[Header("进度")]
	public GameObject progressObj;

	public float rotateSpeed = 200f;

	[Header("事件")]
	public GameObject eventsystem;

	[Header("waiting")]
	public GameObject waitingObj;

	[Header("成功")]
	public GameObject successObj;

	[Header("失败")]
	public GameObject failObj;

	[Header("提示框")]
	public GameObject alertObj;

	public GameObject alertContentObj;

	private RectTransform rectComponent;

	private List<string> alertContents = new List<string>();

	private void Start()
	{
		rectComponent = progressObj.GetComponent<RectTransform>();
	}

	private void Update()
	{
		rectComponent.transform.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
	}

	private void OnEnable()
	{
		// OnEnable runs inside SetActive(true), after category is set, so only alerts keep the
		// event system working for the OK button.
		if (category != HUDCategory.HUDCategoryAlert)
		{
			eventsystem.SetActive(false);
		}
	}

	private void OnDisable()
	{
		eventsystem.SetActive(true);
	}

	public void ToggleVisible(bool show, HUDCategory category, string content = "")
	{
		if (this.category == HUDCategory.HUDCategoryAlert && gameObject.activeInHierarchy && show && category == HUDCategory.HUDCategoryAlert)
		{
			alertContents.Add(content);
			return;
		}
		// A success or failure still waiting to close must not close what is shown now.
		StopAllCoroutines();
		this.category = category;
		gameObject.SetActive(show);
		// An overlay that is already visible runs no OnEnable, so the event system follows the new
		// category here too.
		if (show)
		{
			eventsystem.SetActive(category == HUDCategory.HUDCategoryAlert);
		}
		waitingObj.SetActive(false);
		successObj.SetActive(false);
		failObj.SetActive(false);
		alertObj.SetActive(false);
		if (show)
		{
			if (category == HUDCategory.HUDCategoryWaiting)
			{
				waitingObj.SetActive(true);
			}
			else if (category == HUDCategory.HUDCategorySuccess)
			{
				successObj.SetActive(true);
				StartCoroutine(ExecuteAfterTime(1.2f));
			}
			else if (category == HUDCategory.HUDCategoryFail)
			{
				failObj.SetActive(true);
				StartCoroutine(ExecuteAfterTime(1.2f));
			}
			else if (category == HUDCategory.HUDCategoryAlert)
			{
				alertContentObj.GetComponent<UnityEngine.UI.Text>().text = content;
				alertObj.SetActive(true);
				BoomObj(alertObj);
			}
		}
	}

	private IEnumerator ExecuteAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}

	private void BoomObj(GameObject obj)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(obj.transform.DOScale(1.2f, 0.2f));
		sequence.Append(obj.transform.DOScale(0.95f, 0.1f));
		sequence.Append(obj.transform.DOScale(1f, 0.1f));
	}

	public void AlertOKAction()
	{
		if (alertContents.Count > 0)
		{
			alertContentObj.GetComponent<UnityEngine.UI.Text>().text = alertContents[0];
			BoomObj(alertObj);
			alertContents.RemoveAt(0);
		}
		else
		{
			ToggleVisible(false, HUDCategory.HUDCategoryAlert);
		}
	}
}
