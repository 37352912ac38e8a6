/*
 * Drives the start screen: buttons for play, settings, ad removal and skin changes are wired once
 * in Start, Update tracks ad status, arena unlock and rank display, and each OnEnable reloads the
 * saved name and animates any pending coin change into the coin total. The coin tween runs in a
 * reused sequence held in mScoreSequence.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using UnityEngine.Events;

public class WaitingUI : MonoBehaviour
{
    [Header("开始")]
    public GameObject playBtn;

    [Header("移除广告")]
    public GameObject removeAdBtn;

    [Header("设置")]
    public GameObject setBtn;

    [Header("段位")]
    public GameObject levelBox;

    [Header("段位名称")]
    public GameObject levelText;

    [Header("段位图标")]
    public GameObject levelImage;

    [Header("名字输入域")]
    public GameObject nameInput;

    [Header("底部布局")]
    public Transform bottomPannel;

    [Header("竞技场入口")]
    public GameObject arenaObj;

    [Header("金币节点")]
    public GameObject coinBox;

    [Header("金币")]
    public GameObject coinObj;

    [Header("皮肤上一个")]
    public GameObject skinLeftBtn;

    [Header("皮肤下一个")]
    public GameObject skinRightBtn;

    public GameObject animationCoinBox;
    public GameObject animationCoin;

    /// <summary>
    /// Last rank shown; starting at 0, the first Update loads the rank display unless the saved
    /// level is itself 0.
    /// </summary>
    int playerLevelID;
    CarLevelItem currentPlayerLevel;

    Sequence mScoreSequence;

    // Use this for initialization
    void Start()
    {
        Button playButton = playBtn.GetComponent<Button>();
        Button removeAdButton = removeAdBtn.GetComponent<Button>();
        Button setButton = setBtn.GetComponent<Button>();
        InputField nameIF = nameInput.GetComponent<InputField>();
        Button leftSkinButton = skinLeftBtn.GetComponent<Button>();
        Button rightSkinButton = skinRightBtn.GetComponent<Button>();
        playButton.onClick.AddListener(PlayAction);
        setButton.onClick.AddListener(SettingAction);
        removeAdButton.onClick.AddListener(RemoveAdsAction);
        // The edited text is ignored; InputAction reads the field again.
        nameIF.onEndEdit.AddListener((string str) => { InputAction(); });
        leftSkinButton.onClick.AddListener(() => { SkinAction(false); });
        rightSkinButton.onClick.AddListener(() => { SkinAction(true); });

        // Update sets the arena entry's visibility each frame from the player level.
        arenaObj.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        removeAdBtn.SetActive(!PurchaseManager.isNoAds);
        // The arena opens at its unlock level, which the remote ad config may change.
        arenaObj.SetActive(SaveManager.Instance.playerLevel >= GameConfig.arenaActiveLevel);
        if (playerLevelID != SaveManager.Instance.playerLevel) {
            // Caching the level keeps the parse and sprite load to once per level change instead
            // of every frame.
            playerLevelID = SaveManager.Instance.playerLevel;
            Image levelImg = levelImage.GetComponent<Image>();
            // A missing rank entry leaves the previous text and icon in place.
            currentPlayerLevel = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
            if(currentPlayerLevel != null) {
                Text levelTextCom = levelText.GetComponent<Text>();
                levelTextCom.text = currentPlayerLevel.grade;
                string[] fontColor = currentPlayerLevel.font.Split(',');
                // font holds 0 to 255 channels as "r,g,b": "255,128,0" gives a color of (1, 0.502,
                // 0).
                levelTextCom.color = new Color(int.Parse(fontColor[0]) / 255f, int.Parse(fontColor[1]) / 255f, int.Parse(fontColor[2]) / 255f);
                levelImg.sprite = Resources.Load<Sprite>("UI/Wating/ranklevel_" + currentPlayerLevel.icon);
            }
        }
    }

    private void OnEnable() {
        //name
        InputField inputField = nameInput.GetComponent<InputField>();
        inputField.text = SaveManager.Instance.playerName;

        if(NativeBridge.ISIphoneX()) {
            // Moves the bottom layout on that device; otherwise it keeps its scene position.
            bottomPannel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 761, 0);
        }

        // Shows the pre-change total, flies a signed label to the coin box, then counts up or down
        // to the saved total. With coinCount 150 and change 50, the text reads 100, the label
        // "+50", then 100 counts to 150.
        if(SaveManager.Instance.coinChangeValue != 0) {
            int sourceCoin = SaveManager.Instance.coinChangeValue;
            UpdateCoin(SaveManager.Instance.coinCount - sourceCoin);
            // Cleared at once so a later OnEnable does not replay the same change.
            SaveManager.Instance.coinChangeValue = 0;
            animationCoin.GetComponent<Text>().text = (sourceCoin > 0 ? "+" : "-") + Mathf.Abs(sourceCoin);
            animationCoinBox.SetActive(true);
            animationCoinBox.transform.localPosition = Vector3.zero;
            animationCoinBox.transform.DOMove(coinBox.transform.position, 0.5f).SetEase(Ease.OutQuart).SetDelay(.5f).OnComplete(delegate() {
                animationCoinBox.SetActive(false);
                // The sequence is kept with auto-kill off, but takes no more counts once it has
                // started, so a started one is replaced.
                if (mScoreSequence == null || mScoreSequence.Elapsed() > 0) {
                    mScoreSequence = DOTween.Sequence();
                    mScoreSequence.SetAutoKill(false);
                }
                mScoreSequence.Append(DOTween.To(value => {
                    // Floor keeps each shown step at or below the tween value.
                    UpdateCoin((int)Mathf.Floor(value));
                }, SaveManager.Instance.coinCount - sourceCoin, SaveManager.Instance.coinCount, 0.6f));
            });
        } else {
            UpdateCoin(SaveManager.Instance.coinCount);
        }
    }

    void UpdateCoin(int val) {
        coinObj.GetComponent<Text>().text = val + "";
    }

    public void SkinAction(bool next) {
        GameManager.Instance.ChangePlayerCarSkin(next);
    }

    public void ArenaPlayAction() {
        UIManager.Instance.ShowArenaList();
    }

    public void PlayAction() {
        StatServer.Instance.BeginGame(1);
        GameManager.Instance.gameMode = GameMode.GameModeNormal;
        UIManager.Instance.hasReady = true;
    }

    public void SettingAction()
    {
        // Each press creates a new settings panel, which destroys itself when pressed.
        GameObject.Instantiate(UIManager.Instance.settingPrefab);
    }

    public void PickCar() {
        UIManager.Instance.TogglePickCarView();
    }

    public void InputAction()
    {
        InputField inputField = nameInput.GetComponent<InputField>();
        // Reports the name SaveManager now holds, read back after saving.
        SaveManager.Instance.SavePlayerName(inputField.text);
        StatServer.Instance.NickName(SaveManager.Instance.playerName);
    }

    public void LevelUp() {
    }

    public void RemoveAdsAction() {
        GameManager.Instance.RemoveAds();
    }
}
