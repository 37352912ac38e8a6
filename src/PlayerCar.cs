/*
 * Extends Car for the player by steering the main camera through each game phase. While waiting,
 * the view is close and low, and the car spins unless drag-rotated. After BeginGame the camera
 * follows at a fixed offset. During revive, touch drags pan the camera and revivePosition together
 * inside ocean-sized bounds, with a spinning placeholder marking the spot. DidDie moves the camera
 * to a fixed overview. It also shows a two-second kill tip, vibrates unless shake is disabled, and
 * cycles saved car models.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerCar : Car
{
    [Header("积分提示")]
    public GameObject killTipGameObject;
    
    [Header("箭头")]
    public GameObject arrowObj;

    // 相机距离玩家的距离
    [Header("相机距离玩家的距离")]
    public float cameraDistance = 40;
    // 相机倾斜角度
    [Header("相机倾斜角度")]
    public float cameraRotateX = 66;

    // 等待-相机距离玩家的距离
    [Header("等待-相机距离玩家的距离")]
    public float waitingCameraDistance = 5;
    // 等待-相机倾斜角度
    [Header("等待-相机倾斜角度")]
    public float waitingCameraRotateX = 34;
    
    // 玩家在竖直方向上的偏移量
    [Header("玩家在竖直方向上的偏移量")]
    public float cameraOffset = -2;

    [Header("复活最大可移动范围")]
    public Vector2 maxReviveRange = new Vector2(20, 20);
    [Header("复活移动速度")]
    public float reviveMoveSpeed = 0.8f;

    private Vector3 world;
    private Camera ca;
    private Vector3 offset;
    /// <summary>
    /// Positive infinity means there is no previous drag point, so the first touch frame only
    /// records one. A Began touch reseeds it with the camera's local position.
    /// </summary>
    private Vector3 lastPoint = Vector3.positiveInfinity;
    /// <summary>
    /// This is the first touch's offset from screen centre. Subtracting it each frame makes the
    /// drag relative, so the touch start acts as the centre.
    /// </summary>
    private Vector2 touchOffset = Vector2.zero;
    private GameObject placeholderCar = null; // 技能/复活范围占位车
    private float targetRotateY;
    /// <summary>
    /// Set by DoRotate outside play and cleared by DoRotateEnd. While it is set, the waiting spin
    /// pauses so the drag controls the heading.
    /// </summary>
    private bool dragRotate;
    [HideInInspector]
    public Vector3 defaultRotate;

    [Header("角速度")]
    public float angularSpeed = 5;


    protected override void Start()
    {
        base.Start();
        ca = Camera.main;
        safePositionPadding = 2;

        arrowObj.SetActive(false);
        
        ca.transform.rotation = Quaternion.Euler(waitingCameraRotateX, 0, 0);
        // Tilt is how far ahead of the camera its view centre meets the ground. With 34 degrees
        // and height 5, tan(56°)·5 ≈ 7.41.
        float tilt = Mathf.Tan((90 - ca.transform.rotation.eulerAngles.x) * Mathf.Deg2Rad) * waitingCameraDistance;
        // Subtracting the negative cameraOffset moves the camera 2 units forward, so the car sits
        // below screen centre.
        ca.transform.position = new Vector3(transform.position.x, waitingCameraDistance, transform.position.z - tilt - cameraOffset);
    }

    protected override void Update()
    {
        base.Update();
        
        if (GameManager.Instance.gameState == GameState.GameStatePlaying && !willDie)
        {
            
        }
        else if (GameManager.Instance.gameState == GameState.GameStateWaiting)
        {
            if (!dragRotate)
            {
                float rotateSpeed = 60 * Time.deltaTime;
                transform.Rotate(0, rotateSpeed, 0);
            }
        }

        if (waitingRevive)
        {
            Vector3 position = Vector3.zero;
            Vector3 targetScreenPoint = ca.WorldToScreenPoint(GameManager.Instance.transform.position);
            bool hasTouch = false;

            if (Input.touchCount > 0)
            {
                Vector2 touchPoint = Input.GetTouch(0).position;

                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    lastPoint = ca.transform.localPosition;
                    touchOffset = new Vector2(touchPoint.x - Screen.width/2, touchPoint.y - Screen.height/2);
                }
                position = new Vector3(touchPoint.x, touchPoint.y, targetScreenPoint.z);
                hasTouch = true;
            }

            if (hasTouch)
            {
                position = new Vector3(position.x - touchOffset.x, position.y - touchOffset.y, position.z);
                // This is the same look-ahead as in Start, taken from the current pitch. With 66
                // degrees and distance 40, tan(24°)·40 ≈ 17.8.
                float tilt = Mathf.Tan((90 - ca.transform.localEulerAngles.x) * Mathf.PI / 180) * cameraDistance;
                var dragPoint = ca.ScreenToWorldPoint(position) - new Vector3(0, 0, tilt);
                if (!lastPoint.Equals(Vector3.positiveInfinity))
                {
                    // These are the deltas since the last frame, scaled by reviveMoveSpeed. A
                    // 5-unit move in x gives targetX 4 at 0.8.
                    float targetX = (dragPoint.x - lastPoint.x) * reviveMoveSpeed;
                    float targetY = (dragPoint.z - lastPoint.z) * reviveMoveSpeed;

                    var ocean = carsController.mapBox.transform.parent.Find("Ocean").transform;
                    // Recomputed every frame, overriding the inspector value. An ocean scale x
                    // below 7 gives a range of ±20, otherwise ±35.
                    maxReviveRange = Vector2.one * (ocean.localScale.x < 7 ? 20 : 35);
                    
                    // The camera moves only when the revive spot, tilt ahead of it, stays inside the
                    // revive range on both axes. A step that would go past either limit is dropped
                    // entirely rather than clamped.
                    if (Mathf.Abs(ca.transform.position.x + targetX) < maxReviveRange.x)
                    {
                        if (Mathf.Abs(ca.transform.position.z + tilt + targetY) < maxReviveRange.y)
                        {                        
                            float xFactor = 0.8f;
                            // The camera's local y axis is pitched, so its step gets a larger
                            // factor. With the default 66 degrees, 0.8 + sin(24°)·3 ≈ 2.02.
                            float yFactor = 0.8f + Mathf.Sin((90 - cameraRotateX) * Mathf.PI / 180) * 3;
                            
                            // Translate moves in the camera's own space, so part of the y step
                            // changes height. The next line pins the height back to
                            // cameraDistance.
                            ca.transform.Translate(targetX * xFactor, targetY * yFactor, 0);
                            
                            ca.transform.position = new Vector3(ca.transform.position.x, cameraDistance, ca.transform.position.z);
                            // The revive spot is the ground point tilt ahead of the camera. The
                            // placeholder follows it at y 0.1.
                            revivePosition = new Vector3(ca.transform.position.x, 0, ca.transform.position.z + tilt);
                            if (placeholderCar != null)
                            {
                                placeholderCar.transform.position = new Vector3(ca.transform.position.x, .1f, ca.transform.position.z + tilt);
                            }
                        }
                    }
                        
                }
                // Updated even when the step was dropped, so rejected movement is lost rather than
                // accumulated.
                lastPoint = dragPoint;
            }
        }
        
        // 技能占位车旋转
        if (placeholderCar != null)
        {
            placeholderCar.transform.Rotate(0, 100 * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// A dying car defers to Car, and victory runs VictoryUpdate instead. Outside play it also
    /// defers to Car. In play it writes velocity directly from heading and currentSpeed, unless
    /// disableAuto hands control back to Car.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (willDie)
        {
            base.FixedUpdate();
            return;
        }

        if (carsController.Victory())
        {
            VictoryUpdate();
            return;
        }
        
        if (GameManager.Instance.gameState != GameState.GameStatePlaying)
        {
            base.FixedUpdate();
            return;
        }
        
        if (!disableAuto)
        {
            rb.velocity = Util.GetForceByAngles(transform.rotation.eulerAngles.y, currentSpeed);
        }
        else
        {
            base.FixedUpdate();
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (!willDie && GameManager.Instance.gameState == GameState.GameStatePlaying)
        {
            ca.transform.position = transform.position + offset;
        }
        // Combines the camera's pitch with the negative of the car's yaw, cancelling the car's
        // turn in the tip's local rotation.
        killTipGameObject.transform.localRotation = Quaternion.Euler(ca.transform.rotation.eulerAngles.x, -transform.rotation.eulerAngles.y, 0);
        var tipScaleFac = 0.05f;
        // Divides 0.05 by the car's scale on each axis, so a car scaled to 2 gives a local scale
        // of 0.025.
        killTipGameObject.transform.localScale = new Vector3(tipScaleFac / transform.localScale.x, tipScaleFac / transform.localScale.y, tipScaleFac / transform.localScale.z);
    }

    public override void BeginGame()
    {
        base.BeginGame();
        targetRotateY = transform.rotation.eulerAngles.y;
        
        carInfoItem = new CarInfoItem
        {
            Name = SaveManager.Instance.playerName,
            Country = GameManager.Instance.PlayerCountryCode,
            isPlayer = true
        };
        
        arrowObj.SetActive(true);
        transform.DORotate(defaultRotate, 0.5f);
        
        ca.transform.DORotate(new Vector3(cameraRotateX, 0, 0), 2).SetEase(Ease.OutQuart);
        
        // With the defaults, tilt ≈ 17.8, so a car at the origin puts the camera target at (0, 40,
        // −15.8).
        float tilt = Mathf.Tan((90 - cameraRotateX) * Mathf.Deg2Rad) * cameraDistance;

        Vector3 target = new Vector3(transform.position.x, cameraDistance, transform.position.z - tilt - cameraOffset);
        
        ca.transform.DOMove(target, 2).SetEase(Ease.OutQuart);

        // Taken from the tween's end pose, not the current camera position, so following keeps the
        // final framing.
        offset = target - transform.position;

    }
    
    protected override void AddScore(int targetKillNumber, Car targetCar)
    {
        base.AddScore(targetKillNumber, targetCar);

        // Started and stopped by name, so a hide that is already waiting is stopped.
        StopCoroutine("DelayHiddenTip");
        // Arena1 mode always shows +1; other modes show the kill number passed in.
        killTipGameObject.GetComponent<TextMesh>().text = "+" + (GameManager.Instance.gameMode == GameMode.GameModeArena1 ? 1 : targetKillNumber);
        killTipGameObject.SetActive(true);
        carsController.killCarInfoList.Add(targetCar.carInfoItem);

        StartCoroutine("DelayHiddenTip");
    }

    protected override void OnCarCollision(Vector3 collisionPoint, float carMass)
    {
        base.OnCarCollision(collisionPoint, carMass);

        if (SaveManager.Instance.disableShake == false)
        {
            NativeBridge.Virbration(100);
        }
    }

    IEnumerator DelayHiddenTip()
    {
        yield return new WaitForSeconds(2);
        killTipGameObject.SetActive(false);
    }

    public override void CarWillExit()
    {
        base.CarWillExit();
        carsController.killerName = killerCarInfoItem == null ? null : killerCarInfoItem.Name;

        if (SaveManager.Instance.disableShake == false)
        {
            NativeBridge.Virbration(250);
        }
    }

    // 更换玩家车型
    public void ChangePlayerCarModel()
    {
        carModelID = SaveManager.Instance.playerCarID;
        CreateCarModel();
    }

    // 上一个/下一个 车型
    // next: true=next, false=back
    public void ChangePlayerCarSkin(bool next)
    {
        int index = SaveManager.Instance.playerCarID;
        if (next)
        {
            index++;
        }
        else
        {
            index--;
        }
        // Wraps within 1..carModelCount. With 10 models, next from 10 gives 1 and back from 1
        // gives 10.
        if (index > GameConfig.carModelCount)
        {
            index = 1;
        }
        else if (index < 1)
        {
            index = GameConfig.carModelCount;
        }
        SaveManager.Instance.SavePlayerCarID(index);
        carModelID = index;
        CreateCarModel();
    }

    public void DoRotate(Vector3 d)
    {
        // A zero y component is ignored, which also avoids dividing by zero, so purely sideways
        // drags do nothing.
        if (d.y.Equals(0))
        {
            return;
        }
        // Atan covers only −90..90 degrees, so drags with negative y are turned by 180. For
        // example, (1, 1) gives 45 and (1, −1) gives −45 + 180 = 135.
        float target = Mathf.Atan(d.x / d.y) * 180 / Mathf.PI;
        if (d.y < 0)
        {
            target += 180;
        }
        transform.rotation = Quaternion.Euler(0, target, 0);
        
        if (GameManager.Instance.gameState != GameState.GameStatePlaying)
        {
            dragRotate = true;
        }
    }
    
    public void DoRotateEnd()
    {
        dragRotate = false;
    }
    
    public override void DelayRevive()
    {
        base.DelayRevive();
        UIManager.Instance.ShowReviveTime();
        revivePosition = RandomRevivePosition();

        Vector3 target = new Vector3(revivePosition.x, cameraDistance, revivePosition.z);
        float tilt = Mathf.Tan((90 - cameraRotateX) * Mathf.Deg2Rad) * cameraDistance;   // 镜头竖直方向上偏移量

        ca.transform.rotation = Quaternion.Euler(cameraRotateX, 0, 0);
        ca.transform.position = target - new Vector3(0, 0, tilt);

        placeholderCar = Instantiate(Resources.Load<GameObject>("Prefab/Game/ReviveRange"));
        placeholderCar.transform.position = new Vector3(revivePosition.x, 0.1f, revivePosition.z);

        // The range prefab is sized from reviveSkillRange over 20, so a range of 40 scales it by 2
        // on x and z.
        placeholderCar.transform.localScale = new Vector3(reviveSkillRange / 20, 1, reviveSkillRange / 20);
    }

    public override void Revive()
    {
        base.Revive();
        // Only a revive prepared by DelayRevive moves the camera. Zero-duration tweens snap it
        // into the follow pose.
        if (placeholderCar != null)
        {
            ca.transform.DORotate(new Vector3(cameraRotateX, 0, 0), 0).SetEase(Ease.OutQuart);
        
            float tilt = Mathf.Tan((90 - cameraRotateX) * Mathf.Deg2Rad) * cameraDistance;

            Vector3 target = new Vector3(transform.position.x, cameraDistance, transform.position.z - tilt - cameraOffset);

            ca.transform.DOMove(target, 0).SetEase(Ease.OutQuart);

            offset = target - transform.position;
            
            // Unity's null check reports the destroyed object as null from the next frame, which
            // ends the spin and drag updates.
            Destroy(placeholderCar);
        }
    }

    public override void DidDie()
    {
        base.DidDie();
        
        int height = 35;

        ca.transform.DORotate(new Vector3(cameraRotateX, 0, 0), 1.5f).SetEase(Ease.OutQuart);
        
        // Frames the map from height 35 over x 0. Here tan(24°)·35 ≈ 15.6, giving a target of (0,
        // 35, −13.6).
        float tilt = Mathf.Tan((90 - cameraRotateX) * Mathf.Deg2Rad) * height;

        Vector3 target = new Vector3(0, height, - tilt - cameraOffset);

        ca.transform.DOMove(target, 1.5f).SetEase(Ease.OutQuart);
    }
}
