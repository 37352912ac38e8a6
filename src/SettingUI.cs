/*
 * Settings panel that toggles shake, restores purchases and opens the leaderboard; a press on it
 * that reaches this handler destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class SettingUI : MonoBehaviour, IPointerDownHandler
{
    [Header("震动开关")]
    public GameObject shakeGameObject;
    
    [Header("开关图片")]
    public Sprite[] shakeImages;

    [Header("排行榜")]
    public GameObject leaderboardGameObject;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject.Destroy(this.gameObject);
    }

    public void ChangeShakeAction()
    {
        // Passes SaveShake the negation of the current disableShake flag, then redraws from
        // whatever flag SaveManager now holds.
        bool canShow = !SaveManager.Instance.disableShake;
        SaveManager.Instance.SaveShake(canShow);
        UpdateShakeImage();
    }

    public void RestoreAction() {
        GameManager.Instance.IAPRestore();
    }

    public void LeaderboardAction() {
        GameCenterManager.OpenLeaderboard();
    }

    private void OnEnable() {
        UpdateShakeImage();

        leaderboardGameObject.SetActive(false);
    }

    void UpdateShakeImage()
    {
        // Sprite 0 marks shake disabled, sprite 1 enabled.
        shakeGameObject.GetComponent<Image>().sprite = shakeImages[SaveManager.Instance.disableShake ? 0 : 1];
    }
}
