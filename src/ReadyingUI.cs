/*
 * Plays a READY? to GO! intro each time the object is enabled. The text holds for 2 s, fades out
 * while growing to 6x over 0.1 s, then returns as GO! at normal size over 0.4 s. Its outline is
 * off during the change.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ReadyingUI : MonoBehaviour
{
	public GameObject textObj;

	[Header("底部布局")]
	public Transform bottomPannel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		textObj.GetComponent<UnityEngine.UI.Text>().text = "READY?";
		StartCoroutine(TextEffect());
		// When NativeBridge.ISIphoneX reports true, the bottom panel is raised to y 342.
		if (NativeBridge.ISIphoneX())
		{
			bottomPannel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 342f, 0f);
		}
	}

	private IEnumerator TextEffect()
	{
		yield return new WaitForSeconds(2f);
		yield return StartCoroutine(FadeOut());
		yield return StartCoroutine(FadeIn());
		textObj.GetComponent<UnityEngine.UI.Outline>().enabled = true;
	}

	private IEnumerator FadeOut()
	{
		textObj.GetComponent<UnityEngine.UI.Outline>().enabled = false;
		UnityEngine.UI.Text text = textObj.GetComponent<UnityEngine.UI.Text>();
		float duration = 0.1f;
		// CrossFadeAlpha runs on scaled time here, because ignoreTimeScale is false.
		text.CrossFadeAlpha(0f, duration, false);
		textObj.transform.DOScale(new Vector3(6f, 6f, 6f), duration);
		yield return new WaitForSeconds(duration);
	}

	private IEnumerator FadeIn()
	{
		UnityEngine.UI.Text text = textObj.GetComponent<UnityEngine.UI.Text>();
		text.text = "GO!";
		float duration = 0.4f;
		text.CrossFadeAlpha(1f, duration, false);
		textObj.transform.DOScale(new Vector3(1f, 1f, 1f), duration);
		// Waits for the tweens, so the outline comes back once GO! has fully appeared.
		yield return new WaitForSeconds(duration);
	}
}
