/*
 * Lets the player browse cars in a looping carousel of five instantiated models and unlock or
 * select one. On the first enable, OnEnable sorts the unlock table and builds the carousel around
 * the player's current car. LeftAction and RightAction animate a one-slot slide and move
 * currentIndex with wraparound; 0.6 s later UpdateCars rebuilds all five models around the new
 * index. UpdateUnlockBtn sets the action button for the centred car, and UnlockAction buys the car
 * with coins, starts a reward video, or selects it. Unlocked ids are stored in
 * SaveManager.playerUnlockCar as a comma-separated string.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PickCarUI : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler
{
	public GameObject carContentObj;

	public GameObject unlockObj;

	public GameObject unlockIconObj;

	public GameObject unlockTextObj;

	public GameObject leftBtnObj;

	public GameObject rightBtnObj;

	public GameObject playerCoinObj;

	public GameObject detailObj;

	[Header("车辆放大倍数")]
	public float carScale = 40f;

	[Header("当前车辆放大倍数")]
	public float carMidScale = 1.5f;

	[Header("车容器外边距")]
	public float padding = 40f;

	/// <summary>
	/// Position of the centred car in the sorted carUnlockItems list; it stays 1 if the player's
	/// car id is not found there.
	/// </summary>
	private int currentIndex = 1;

	/// <summary>
	/// After a rebuild this holds five models: slots 0 and 4 are hidden at scale 0, and slot 2 is
	/// the centred car.
	/// </summary>
	private List<GameObject> cars = new List<GameObject>();

	/// <summary>
	/// Set while a reward video started by UnlockAction is playing; Update polls the ad result
	/// until it ends.
	/// </summary>
	private bool waitingReward;

	private List<CarUnlockItem> carUnlockItems;

	private Sequence mScoreSequence;

	private Vector3 startPoint;

	/// <summary>
	/// Blocks a new drag slide from the moment a slide starts until UpdateCars finishes the
	/// rebuild.
	/// </summary>
	private bool willDragScroll;

	/// <summary>
	/// Layout width that sets the slot spacing; with the default padding of 40, the slots sit 190
	/// units apart.
	/// </summary>
	private static float ScreenWidth = 800f;

	private void Start()
	{
		UpdateCoin(SaveManager.Instance.coinCount);
	}

	private void OnEnable()
	{
		UpdateCoin(SaveManager.Instance.coinCount);
		// The table is sorted and the carousel built only on the first enable. Later enables keep
		// the cars and only refresh the button, since coins, level or unlocks may have changed.
		if (carUnlockItems == null)
		{
			carUnlockItems = new List<CarUnlockItem>(CarUnlockItem.items);
			carUnlockItems.Sort(SortCar);
			for (int i = 0; i < carUnlockItems.Count; i++)
			{
				if (carUnlockItems[i].id == SaveManager.Instance.playerCarID)
				{
					currentIndex = i;
					break;
				}
			}
			UpdateCars();
		}
		else
		{
			UpdateUnlockBtn();
		}
	}

	private void Update()
	{
		if (waitingReward)
		{
			if (AdsManager.Instance.GetRewardResult() == 1)
			{
				waitingReward = false;
				RewardUnlock();
			}
			else if (AdsManager.Instance.GetRewardResult() == 2)
			{
				waitingReward = false;
			}
		}
		// The left button is disabled only during a slide, so the centre car spins at 100 degrees
		// per second around Y while the carousel is at rest.
		if (leftBtnObj.GetComponent<UnityEngine.UI.Button>().enabled)
		{
			cars[2].transform.Find("carInner").Rotate(0f, 100f * Time.deltaTime, 0f);
		}
	}

	private void UpdateCoin(int val)
	{
		playerCoinObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty + val;
	}

	private void UpdateCars()
	{
		foreach (GameObject car in cars)
		{
			Object.Destroy(car);
		}
		cars = new List<GameObject>();
		List<int> slotIndexes = new List<int>();
		// Neighbours wrap around both ends; with three cars and currentIndex 0, the slots hold
		// items 1, 2, 0, 1, 2.
		int nextIndex = (currentIndex + 1 < carUnlockItems.Count) ? (currentIndex + 1) : 0;
		int secondNextIndex = (nextIndex + 1 < carUnlockItems.Count) ? (nextIndex + 1) : 0;
		int previousIndex = (currentIndex - 1 >= 0) ? (currentIndex - 1) : (carUnlockItems.Count - 1);
		int secondPreviousIndex = (previousIndex - 1 >= 0) ? (previousIndex - 1) : (carUnlockItems.Count - 1);
		slotIndexes.Add(secondPreviousIndex);
		slotIndexes.Add(previousIndex);
		slotIndexes.Add(currentIndex);
		slotIndexes.Add(nextIndex);
		slotIndexes.Add(secondNextIndex);
		// Resets the container to x = 0, undoing the one-slot shift left by the slide tween.
		carContentObj.transform.localPosition = new Vector3(0f, 50f, -99f);
		for (int i = 0; i < slotIndexes.Count; i++)
		{
			CarUnlockItem carUnlockItem = carUnlockItems[slotIndexes[i]];
			GameObject carObj = Object.Instantiate(Resources.Load<GameObject>("Prefab/Game/CarModel_" + carUnlockItem.id));
			// Body, eyes and tail are moved under a new carInner child, so spinning and the
			// 180-degree turn act on that child while the model root keeps its -33 degree tilt.
			GameObject carInner = new GameObject();
			carInner.name = "carInner";
			carInner.transform.parent = carObj.transform;
			carInner.transform.localPosition = Vector3.zero;
			carObj.transform.Find("Car_body").parent = carInner.transform;
			carObj.transform.Find("Car_Eyes").parent = carInner.transform;
			carObj.transform.Find("Car_Tail").parent = carInner.transform;
			carInner.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			carObj.transform.parent = carContentObj.transform;
			// The centre scale is carScale * carMidScale, 60 with the defaults; the outer slots
			// get 0 so they stay invisible until a slide grows them in.
			float scale = (i == 2) ? (carScale * carMidScale) : ((i == 0 || i == 4) ? 0f : carScale);
			carObj.transform.localScale = new Vector3(scale, scale, scale);
			// Slots are spread evenly: with a width of 760 after padding, slots 0 to 4 sit at
			// -380, -190, 0, 190 and 380.
			carObj.transform.localPosition = new Vector3(i * (ScreenWidth - padding) / 4f - (ScreenWidth - padding) / 2f, 0f, 0f);
			carObj.transform.localRotation = Quaternion.Euler(-33f, 0f, 0f);
			// Only the centred car shows its glow, at 0.6 scale; models without a Car_Glow child
			// are skipped.
			if (i == 2)
			{
				Transform glow = carInner.transform.Find("Car_body/Car_Glow");
				if (glow != null)
				{
					glow.gameObject.SetActive(true);
					glow.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				}
			}
			else
			{
				Transform glow = carInner.transform.Find("Car_body/Car_Glow");
				if (glow != null)
				{
					glow.gameObject.SetActive(false);
				}
			}
			cars.Add(carObj);
		}
		leftBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = true;
		rightBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = true;
		UpdateUnlockBtn();
		willDragScroll = false;
	}

	private void UpdateUnlockBtn()
	{
		// These are the defaults for a priced car: enabled, text shifted 20 right to clear the
		// icon, icon shown. Each branch below overrides them.
		unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = true;
		unlockTextObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(20f, 22f, 0f);
		unlockIconObj.SetActive(true);
		CarUnlockItem carUnlockItem = carUnlockItems[currentIndex];
		detailObj.GetComponent<UnityEngine.UI.Text>().text = carUnlockItem.statement;
		if (carUnlockItem.id == SaveManager.Instance.playerCarID)
		{
			UpdateState2Used();
		}
		else
		{
			// Membership is an exact string match of the id against the saved comma-separated
			// list.
			bool isUnlocked = new List<string>(SaveManager.Instance.playerUnlockCar.Split(',')).Contains(string.Empty + carUnlockItem.id);
			if (!isUnlocked && carUnlockItem.unlocktype == 1)
			{
				unlockTextObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty + carUnlockItem.condition;
				unlockIconObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/jinbi");
				// For a coin price, the button is enabled only when the balance covers it; for
				// example, 300 coins buys a 250-coin car.
				unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = SaveManager.Instance.coinCount >= carUnlockItem.condition;
			}
			else if (carUnlockItem.unlocktype == 2 && SaveManager.Instance.playerLevel < CarLevelItem.GetCarLevel(carUnlockItem.condition).id)
			{
				CarLevelItem carLevel = CarLevelItem.GetCarLevel(carUnlockItem.condition);
				unlockTextObj.GetComponent<UnityEngine.UI.Text>().text = carLevel.grade;
				unlockIconObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Wating/ranklevel_" + carLevel.icon);
				unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
			}
			else if (!isUnlocked && carUnlockItem.unlocktype == 3)
			{
				unlockTextObj.GetComponent<UnityEngine.UI.Text>().text = "Free";
				unlockIconObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/play_icon");
				// A reward-video unlock can be pressed only while a video is loaded.
				unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = AdsManager.Instance.IsRewardVideoLoaded();
			}
			else
			{
				UpdateState2Use();
			}
		}
		// The background sprite always follows the final enabled state, whichever branch ran.
		if (unlockObj.GetComponent<UnityEngine.UI.Button>().enabled)
		{
			unlockObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/common_btn_nor");
		}
		else
		{
			unlockObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/common_btn_dis");
		}
	}

	private void UpdateState2Use()
	{
		unlockTextObj.GetComponent<UnityEngine.UI.Text>().text = "Select";
		unlockTextObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 22f, 0f);
		unlockIconObj.SetActive(false);
		unlockObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/common_btn_nor");
		detailObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
	}

	private void UpdateState2Used()
	{
		unlockTextObj.GetComponent<UnityEngine.UI.Text>().text = "Selected";
		unlockTextObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 22f, 0f);
		unlockIconObj.SetActive(false);
		unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		detailObj.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		unlockObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("UI/Common/common_btn_dis");
	}

	public void LeftAction()
	{
		// Stops tweens on the centre car and resets its turn to 180 degrees, so the spin from
		// Update does not carry into the slide.
		Transform carInner = cars[2].transform.Find("carInner");
		carInner.DOKill();
		carInner.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Transform glow = carInner.Find("Car_body/Car_Glow");
		if (glow != null)
		{
			glow.gameObject.SetActive(false);
		}
		// Sliding one slot right brings slot 1 to the centre: it grows to centre scale, slot 0
		// grows in from 0, and slot 3 shrinks out.
		carContentObj.transform.DOLocalMoveX((ScreenWidth - padding) / 4f, 0.5f);
		cars[3].transform.DOScale(0f, 0.5f);
		cars[2].transform.DOScale(carScale, 0.5f);
		cars[1].transform.DOScale(carScale * carMidScale, 0.5f);
		cars[0].transform.DOScale(carScale, 0.5f);
		currentIndex--;
		if (currentIndex < 0)
		{
			currentIndex = carUnlockItems.Count - 1;
		}
		// All buttons stay off until UpdateCars runs 0.6 s later, after the 0.5 s tweens have
		// ended.
		leftBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		rightBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		willDragScroll = true;
		Invoke("UpdateCars", 0.6f);
	}

	public void RightAction()
	{
		Transform carInner = cars[2].transform.Find("carInner");
		carInner.DOKill();
		carInner.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Transform glow = carInner.Find("Car_body/Car_Glow");
		if (glow != null)
		{
			glow.gameObject.SetActive(false);
		}
		// Mirror of LeftAction: the container moves one slot left, slot 3 grows to the centre,
		// slot 4 grows in, slot 1 shrinks out, and currentIndex wraps from the last item to 0.
		carContentObj.transform.DOLocalMoveX(-(ScreenWidth - padding) / 4f, 0.5f);
		cars[1].transform.DOScale(0f, 0.5f);
		cars[2].transform.DOScale(carScale, 0.5f);
		cars[3].transform.DOScale(carScale * carMidScale, 0.5f);
		cars[4].transform.DOScale(carScale, 0.5f);
		currentIndex++;
		if (currentIndex == carUnlockItems.Count)
		{
			currentIndex = 0;
		}
		leftBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		rightBtnObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		unlockObj.GetComponent<UnityEngine.UI.Button>().enabled = false;
		willDragScroll = true;
		Invoke("UpdateCars", 0.6f);
	}

	public void UnlockAction()
	{
		CarUnlockItem carUnlockItem = carUnlockItems[currentIndex];
		if (carUnlockItem.id != SaveManager.Instance.playerCarID)
		{
			bool isUnlocked = new List<string>(SaveManager.Instance.playerUnlockCar.Split(',')).Contains(string.Empty + carUnlockItem.id);
			if (!isUnlocked && carUnlockItem.unlocktype == 1)
			{
				// The button is enabled only when coins cover the price. With 500 coins and a
				// price of 300, the balance drops to 200 and the label counts down from 500 to
				// 200.
				int coinsLeft = SaveManager.Instance.coinCount - carUnlockItem.condition;
				SaveManager.Instance.SaveCoinCount(coinsLeft);
				List<string> list = new List<string>(SaveManager.Instance.playerUnlockCar.Split(','));
				list.Add(string.Empty + carUnlockItem.id);
				SaveManager.Instance.SavePlayerUnlockCar(string.Join(",", list.ToArray()));
				// A sequence takes no more tweens once it has started, so a started one is replaced.
				if (mScoreSequence == null || mScoreSequence.Elapsed() > 0)
				{
					mScoreSequence = DOTween.Sequence();
					// Auto-kill is off so the finished sequence stays alive and Elapsed can still
					// be read on the next purchase.
					mScoreSequence.SetAutoKill(false);
				}
				// Counts the label down from the old total to the new one over 0.6 s.
				mScoreSequence.Append(DOTween.To(delegate(float value)
				{
					UpdateCoin((int)Mathf.Floor(value));
				}, coinsLeft + carUnlockItem.condition, coinsLeft, 0.6f));
				UseCar(carUnlockItem.id);
				UpdateState2Used();
			}
			else if (!isUnlocked && carUnlockItem.unlocktype == 3)
			{
				// The unlock happens later, in RewardUnlock, once Update sees a reward result of
				// 1.
				AdsManager.Instance.ShowRewardVideo();
				waitingReward = true;
			}
			else
			{
				UseCar(carUnlockItem.id);
				UIManager.Instance.TogglePickCarView();
			}
		}
	}

	private void UseCar(int carID)
	{
		SaveManager.Instance.SavePlayerCarID(carID);
		GameManager.Instance.ChangePlayerCarModel();
	}

	private void RewardUnlock()
	{
		StatServer.Instance.AdVideo(2);
		CarUnlockItem carUnlockItem = carUnlockItems[currentIndex];
		// Splitting an empty saved string yields one empty entry, so the first unlock of car 5
		// saves ",5"; Contains still matches the exact id.
		List<string> list = new List<string>(SaveManager.Instance.playerUnlockCar.Split(','));
		list.Add(string.Empty + carUnlockItem.id);
		SaveManager.Instance.SavePlayerUnlockCar(string.Join(",", list.ToArray()));
		UseCar(carUnlockItem.id);
		UpdateState2Used();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		UIManager.Instance.TogglePickCarView();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Records the drag origin in world space unless a slide is already running.
		if (!willDragScroll)
		{
			startPoint = PositionWithEventData(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!willDragScroll)
		{
			Vector3 from = PositionWithEventData(eventData);
			// Once the pointer has moved more than about 1.22 world units (squared distance 1.5),
			// one slide fires: dragging left shows the next car and dragging right the previous
			// one. willDragScroll then blocks further slides until the rebuild.
			if ((from - startPoint).sqrMagnitude > 1.5f)
			{
				willDragScroll = true;
				if (from.x < startPoint.x)
				{
					RightAction();
				}
				else
				{
					LeftAction();
				}
				startPoint = from;
			}
		}
	}

	private int SortCar(CarUnlockItem item1, CarUnlockItem item2)
	{
		return item1.sort.CompareTo(item2.sort);
	}

	private Vector3 PositionWithEventData(PointerEventData eventData)
	{
		// Without a RectTransform under the pointer, this returns the origin, so drag distances
		// are then measured from Vector3.zero.
		RectTransform rectTransform = null;
		if (eventData.pointerEnter != null && eventData.pointerEnter.transform as RectTransform != null)
		{
			rectTransform = (eventData.pointerEnter.transform as RectTransform);
		}
		else
		{
			return Vector3.zero;
		}
		Vector3 worldPoint;
		// Projects the screen position onto the plane of the rectangle under the pointer, using
		// the press camera.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out worldPoint);
		return worldPoint;
	}
}
