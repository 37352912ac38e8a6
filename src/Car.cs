/*
 * Runs one bumper car's body. It builds the car and its model from prefabs, animates the wheels
 * and tail effects, and resolves car-to-car hits by clearing velocity and applying one impulse to
 * its own Rigidbody. A car leaves play in two steps. First, CarWillExit marks it dying and turns
 * its body capsule into a trigger, so FixedUpdate sinks it. Then it enters an ocean or magma
 * trigger, whose handler reports it to CarsController.CarDie. That controller either revives it
 * through DelayRevive or Revive, which restore the flags, or removes it. Knockouts credit the last
 * car that hit this one, and AddScore grows that car's size and mass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using DG.Tweening;

public class Car : MonoBehaviour
{
    [Header("碰碰车速度")]
    public float speed = 7.0f;
    [Header("复活技能范围")]
    public float reviveSkillRange = 15.0f;
    [Header("碰撞速度")]
    public float collisionSpeed = 6f;
    [Header("每一次杀敌的放大倍数")]
    public float scaleRate = 0.1f;
    [Header("每一次杀敌的质量倍数")]
    public float messRate = 0.05f;
    [Header("尾部加速角度")]
    public float accelerationAngle = 45f;
    [Header("尾部加速倍数")]
    public float accelerationRate = 1.6f;
    [Header("随机点范围")]
    public float positionRange = 10f;
    
    [Header("车")]
    public GameObject carPrefab;
    
    [Header("碰撞粒子")]
    public GameObject collisionPrefab;
    
    [Header("死亡粒子(海洋)")]
    public GameObject diePrefab;
    
    [Header("死亡粒子(岩浆)")]
    public GameObject dieMagmaPrefab;
    
    [Header("尾巴粒子")]
    public GameObject tailPrefab;
    
    [Header("尾灯")]
    public GameObject lightPrefab;
    
    [Header("胜利预制体")]
    public GameObject winPrefab;
    
    [Header("加速粒子")]
    public GameObject acceleratePrefab;
    
    [Header("复活粒子")]
    public GameObject revivePrefab;

    protected Rigidbody rb;
    /// <summary>
    /// Set while a hit or revive-skill knockback plays out, and cleared by resumeAuto once its wait
    /// ends.
    /// </summary>
    protected bool disableAuto;
    /// <summary>
    /// True from CarWillExit until Revive. It removes the tail effects, stops speed recovery, makes
    /// FixedUpdate sink the car and makes other cars ignore it in collisions and scoring.
    /// </summary>
    protected bool willDie;
    /// <summary>
    /// Set when a death trigger is entered, so a second ocean or magma trigger cannot report the
    /// same car to CarDie again before Revive clears it.
    /// </summary>
    protected bool died;
    protected float dieTimeOff;
    protected GameObject car;
    protected GameObject carModel;
    protected GameObject carBody;
    protected GameObject carTailEF1;
    protected GameObject carTailEF2;
    protected GameObject carCrown;
    protected GameObject carCollider;
    protected Transform carExit;
    protected Transform ownerLight;

    /// <summary>
    /// Vector3.positiveInfinity means no position has been chosen, so Revive picks a random one.
    /// Any other value is used as given and is checked against the NavMesh after landing.
    /// </summary>
    protected Vector3 revivePosition = Vector3.positiveInfinity;
    /// <summary>
    /// Drops to 0 on revive and climbs back toward speed in Update.
    /// </summary>
    protected float currentSpeed;
    [HideInInspector]
    public int carModelID = 1;
    [HideInInspector]
    public float safePositionPadding = 0;
    [HideInInspector]
    public GameObject lastCollisionCar;
    [HideInInspector]
    public CarsController carsController;
    [HideInInspector]
    public CarInfoItem carInfoItem;
    [HideInInspector]
    public int scoreNumber = 0;
    [HideInInspector]
    public CarInfoItem killerCarInfoItem;
    /// <summary>
    /// Decremented by each Revive. CarsController.CarDie revives a car in the arena mode only while
    /// this is above 1.
    /// </summary>
    [HideInInspector]
    public int leftLife = 0;
    
    private Vector3 originLightPosition;
    private Vector3 originLightRotate;
    /// <summary>
    /// True between DelayRevive scheduling Revive and Revive running.
    /// </summary>
    public bool waitingRevive = false;
    private GameObject winObj;
    private Transform wheelRight1;
    private Transform wheelRight2;
    private Transform wheelLeft1;
    private Transform wheelLeft2;
    
    /// <summary>
    /// Order matters here. The car prefab must exist before CreateCarModel parents the model to it.
    /// The Exit child is given this object so its trigger exits reach this Car.
    /// </summary>
    protected virtual void Start() {
        currentSpeed = speed;
        car = Instantiate(carPrefab, transform);
        car.transform.localPosition = Vector3.zero;
        carCollider = car.transform.Find("Collider").gameObject;
        carExit = car.transform.Find("Exit");
        CarExit carExitComponent = carExit.GetComponent<CarExit>();
        carExitComponent.carObject = gameObject;
        CreateCarModel();
        carCrown = car.transform.Find("Car_Crown").gameObject;
        rb = GetComponent<Rigidbody>();
    }
    
    /// <summary>
    /// Swaps the visible model for the one numbered carModelID, so it can run again after that
    /// field changes. The old model is destroyed; the new one is turned 180 degrees about y, with
    /// its body and four wheels cached for Update and AddScore.
    /// </summary>
    public void CreateCarModel() {
        if (carModel != null) {
            Destroy(carModel);
        }
        GameObject obj = Resources.Load<GameObject>("Prefab/Game/CarModel/GTACar_q" + carModelID);
        carModel = GameObject.Instantiate(obj, car.transform);
        carModel.transform.localPosition = new Vector3(0f, 0f, 0f);
        carModel.transform.localRotation = Quaternion.Euler(0, 180f, 0);
        carBody = carModel.transform.Find("Box001").gameObject;
        wheelRight1 = carModel.transform.Find("Car_Wheel_1");
        wheelRight2 = carModel.transform.Find("Car_Wheel_2");
        wheelLeft1 = carModel.transform.Find("Car_Wheel_3");
        wheelLeft2 = carModel.transform.Find("Car_Wheel_4");
    }
    
    public virtual void BeginGame() {
    }
    
    protected virtual void Update() {
        // Tail effects exist only while playing or showing results and while the car is not dying.
        // They are created once and kept until willDie removes them.
        if (GameManager.Instance.gameState == GameState.GameStatePlaying || GameManager.Instance.gameState == GameState.GameStateResult) {
            if (!willDie && !carTailEF1) {
                carTailEF1 = Instantiate(tailPrefab, car.transform);
                carTailEF1.transform.localPosition = new Vector3(-0.9f, 0.7f, -1.32f);
                carTailEF2 = Instantiate(tailPrefab, car.transform);
                carTailEF2.transform.localPosition = new Vector3(0.6f, 0.7f, -1.32f);
            }
        }
        
        if (carTailEF1 && willDie) {
            Destroy(carTailEF1);
            Destroy(carTailEF2);
        }
        
        // Speed recovers at 2 per second, so after Revive sets it to 0, reaching the default speed
        // of 7 takes 3.5 seconds. A dying car instead spins 60 degrees per second on all three
        // axes.
        if (!willDie && currentSpeed < speed) {
            currentSpeed += Time.deltaTime * 2;
        } else if (willDie) {
            float dRotate = 60 * Time.deltaTime;
            transform.Rotate(dRotate, dRotate, dRotate);
        }
        if (GameManager.Instance.gameState == GameState.GameStatePlaying) {
            // Wheel spin scales with currentSpeed; at 7 each wheel turns 420 degrees per second
            // about x, with the negative sign setting the direction.
            float wheelRotate = currentSpeed * -60 * Time.deltaTime;
            wheelRight1.Rotate(wheelRotate, 0, 0);
            wheelRight2.Rotate(wheelRotate, 0, 0);
            wheelLeft1.Rotate(wheelRotate, 0, 0);
            wheelLeft2.Rotate(wheelRotate, 0, 0);
        }
    }
    
    protected virtual void FixedUpdate() {
        // While dying, velocity is overwritten every physics step, so the car drops at 10 units
        // per second whatever forces act on it.
        if (willDie) {
            rb.velocity = new Vector3(0, -10f, 0);
            return;
        }
    }
    
    /// <summary>
    /// Zeroes velocity, then makes the body kinematic, so physics no longer moves the car.
    /// </summary>
    public void VictoryUpdate() {
        rb.velocity = Vector3.zero;
        rb.isKinematic = true;
    }
    
    protected virtual void LateUpdate() {
    }
    
    private void OnCollisionEnter(Collision collision) {
        // Only hits from a live car tagged Car count. Each car runs this for itself and pushes
        // only its own Rigidbody.
        if (collision.gameObject.CompareTag("Car") && !collision.gameObject.GetComponent<Car>().GetWillDie()) {
            BodyLargenByCollision();
            // The coroutine restarts at the end, so a new hit extends the knockback window and an
            // earlier timer cannot end it early.
            StopCoroutine("resumeAuto");
            lastCollisionCar = collision.gameObject;
            float collisionAngle = collision.gameObject.transform.localRotation.eulerAngles.y;
            float targetMass = collision.gameObject.GetComponent<Rigidbody>().mass;
            float thisCarMass = rb.mass;
            bool isThisAtCollisionTail = false;
            bool isTargetAtCollisionTail = false;
            Vector3 collisionPoint = Vector3.zero;
            // Without contacts the point stays zero and both tail checks stay false, so the
            // general case below is used.
            if (collision.contacts.Length > 0) {
                ContactPoint contact = collision.contacts[0];
                collisionPoint = contact.point;
                isThisAtCollisionTail = CollisionAtTail(transform, collisionPoint);
                isTargetAtCollisionTail = CollisionAtTail(collision.gameObject.transform, collisionPoint);
            }
            disableAuto = true;
            Vector3 point = new Vector3(collisionPoint.x, 1f, collisionPoint.z);
            OnCarCollision(point, thisCarMass);
            // Velocity is cleared so that the impulse alone decides the knockback.
            rb.velocity = Vector3.zero;
            // Hit from behind: the push follows the other car's yaw with
            // collisionSpeed*(accelerationRate+mass-1)*mass. Mass 1 gives 6*1.6*1 = 9.6, and mass
            // 1.1 gives 6*1.7*1.1 = 11.22.
            if (isThisAtCollisionTail) {
                Vector3 forceDir = Util.GetForceByAngles(collisionAngle, collisionSpeed * (accelerationRate + (thisCarMass - 1)) * thisCarMass);
                rb.AddForce(forceDir, ForceMode.Impulse);               
            } else if (isTargetAtCollisionTail) {
                Vector3 forceDir = Util.GetForceByAngles(180 + transform.rotation.eulerAngles.y, targetMass * collisionSpeed);
                rb.AddForce(forceDir, ForceMode.Impulse);
            } else {
                Transform objTransform = collision.gameObject.transform;
                // When the value for the two yaws is under 20 or over 160, the push direction
                // comes from the other car's position toward this one instead of from the other
                // car's yaw.
                float headingDelta = Util.GetMinAngleByAngles(transform.rotation.eulerAngles.y, objTransform.rotation.eulerAngles.y);
                float offDelta = 20f;
                if (headingDelta < offDelta || headingDelta > 180f - offDelta) {
                    Vector3 dir = new Vector3(transform.position.x - objTransform.position.x, 0, transform.position.z - objTransform.position.z);
                    Quaternion dirQua = Quaternion.LookRotation(dir);
                    collisionAngle = dirQua.eulerAngles.y;
                }
                Vector3 forceDir = Util.GetForceByAngles(collisionAngle, collisionSpeed * targetMass);
                rb.AddForce(forceDir, ForceMode.Impulse);
            }
            StartCoroutine("resumeAuto");
        }
    }
    
    /// <summary>
    /// Returns true when the point lies behind t and near its long axis. A tailAngle between 90 and
    /// 270 puts the point behind the heading, and dAngle must be within accelerationAngle of 0 or
    /// 180. With yaw 0, a point straight behind gives bearing 0 and tailAngle 180, so true. A point
    /// at dx -1, dz -0.5 gives bearing about 63.4 and tailAngle about 243, so false at the default
    /// of 45.
    /// </summary>
    private bool CollisionAtTail(Transform t, Vector3 collisionPoint) {
        Vector3 tPosition = t.position;
        float bearing = Mathf.Atan((collisionPoint.x - tPosition.x) / (collisionPoint.z - tPosition.z)) * 180.0f / Mathf.PI;
        
        Vector3 targetV = new Vector3(collisionPoint.x - tPosition.x, 0, collisionPoint.z - tPosition.z);
        Quaternion dirQua = Quaternion.LookRotation(targetV);
        float tailAngle = Mathf.Abs(dirQua.eulerAngles.y - t.rotation.eulerAngles.y);
        bool isTailAtWorldDir = tailAngle > 90 && tailAngle < 270;
        float dAngle = Mathf.Abs((bearing - t.rotation.eulerAngles.y) % 180);
        return isTailAtWorldDir && (dAngle < accelerationAngle || dAngle > (180 - accelerationAngle));
    }
    
    private void BodyLargenByCollision() {
    }
    
    /// <summary>
    /// Started and stopped by name so that StopCoroutine("resumeAuto") can cancel it. A dying car
    /// is released after one frame, others after 0.2 seconds.
    /// </summary>
    private IEnumerator resumeAuto() {
        if (willDie) {   
            yield return null;
        } else {
            yield return new WaitForSeconds(0.2f);
        }
        disableAuto = false;
    }
    
    private void OnTriggerEnter(Collider other) {
        if ((other.CompareTag("OceanDie") || other.CompareTag("OceanDieMagma")) && !died) {
            GameObject dieObj = diePrefab;
            if (other.CompareTag("OceanDieMagma")) {
                dieObj = dieMagmaPrefab;
            }
            // The flag is set before CarDie because CarDie may call Revive at once, and Revive
            // clears it again.
            died = true;
            carsController.CarDie(gameObject);
        }
    }
    
    /// <summary>
    /// Invoke by method name runs Revive GameConfig.revivingTime - 1 seconds later.
    /// </summary>
    public virtual void DelayRevive() {
        waitingRevive = true;
        Invoke("Revive", GameConfig.revivingTime - 1);
    }
    
    /// <summary>
    /// Places the car and restores its state at once, then plays the landing. The model starts 5
    /// units up and bounces down over 0.5 seconds, while four zero-length scale tweens spaced 0.1
    /// seconds apart blink it off and on.
    /// </summary>
    public virtual void Revive() {
        bool needTestPosition = false;
        if (revivePosition.Equals(Vector3.positiveInfinity)) {
            revivePosition = RandomRevivePosition();
        } else {
            needTestPosition = true;
        }
        // DOKill stops tweens still running on the root and the model, such as AddScore growth,
        // before they are reset.
        transform.DOKill();
        transform.position = revivePosition;
        carModel.transform.DOKill();
        carModel.transform.localPosition = new Vector3(0f, 5f, 0f);
        carModel.transform.DOScale(Vector3.zero, 0f).SetDelay(0.1f).OnComplete(delegate {
            carModel.transform.DOScale(Vector3.one, 0f).SetDelay(0.1f).OnComplete(delegate {
                carModel.transform.DOScale(Vector3.zero, 0f).SetDelay(0.1f).OnComplete(delegate {
                    carModel.transform.DOScale(Vector3.one, 0f).SetDelay(0.1f).OnComplete(delegate {
                    });
                });
            });
        });
        carModel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutBounce).OnComplete(delegate {
            // CarWillExit made the body capsule a trigger; it turns solid again only after
            // landing.
            CapsuleCollider bodyCapsule = carCollider.transform.Find("Body").GetComponent<CapsuleCollider>();
            bodyCapsule.isTrigger = false;
            // A preset position more than 0.5 units from the NavMesh sends the car straight back
            // out through CarWillExit, and the revive skill does not fire.
            if (needTestPosition && !NavMesh.SamplePosition(revivePosition, out NavMeshHit hit, 0.5f, -1))
            {
                CarWillExit();
            }
            else
            {
                if (!carsController.GameOver())
                {
                    GameObject revive = Instantiate(revivePrefab, transform);
                    revive.transform.localPosition = Vector3.zero;
                    Destroy(revive, 0.5f);
                }
                ReviveSkill();
            }
            // Cleared last, so the next Revive picks a random position unless one is set again.
            revivePosition = Vector3.positiveInfinity;
        });
        // These steps run before the landing callback fires. Flags and counters change
        // immediately, while the callback finishes 0.5 seconds later.
        waitingRevive = false;
        leftLife -= 1;
        transform.position = revivePosition;
        rb.velocity = Vector3.zero;
        currentSpeed = 0;
        killerCarInfoItem = null;
        lastCollisionCar = null;
        willDie = false;
        died = false;
    }
    
    /// <summary>
    /// Knocks away every other live car near the landing spot. The squared distance is compared
    /// with reviveSkillRange directly, so the default 15 reaches cars within about 3.87 units.
    /// </summary>
    private void ReviveSkill() {
        List<GameObject> cars = carsController.LiveCar();
        foreach (GameObject otherCar in cars) {
            if (otherCar != gameObject) {
                Vector3 v = transform.position;
                Vector3 v2 = otherCar.transform.position;
                if ((v2 - v).sqrMagnitude < reviveSkillRange) {
                    otherCar.GetComponent<Car>().BeReviveSkillHit(gameObject);
                }
            }
        }
    }
    
    /// <summary>
    /// Applies the same boosted impulse as a tail hit, but pointing from the reviving car to this
    /// one. That car is recorded as lastCollisionCar, so a resulting fall credits it.
    /// </summary>
    private void BeReviveSkillHit(GameObject targetCar) {
        BodyLargenByCollision();
        StopCoroutine("resumeAuto");
        lastCollisionCar = targetCar;
        disableAuto = true;
        rb.velocity = Vector3.zero;
        // Vector3.positiveInfinity is passed as the point because this knockback has no contact.
        OnCarCollision(Vector3.positiveInfinity, rb.mass);
        Vector3 v = transform.position;
        Vector3 v2 = targetCar.transform.position;
        Vector3 dir = new Vector3(v.x - v2.x, 0, v.z - v2.z);
        Quaternion dirQua = Quaternion.LookRotation(dir);
        float collisionAngle = dirQua.eulerAngles.y;
        float thisCarMass = rb.mass;
        Vector3 forceDir = Util.GetForceByAngles(collisionAngle, collisionSpeed * (accelerationRate + (thisCarMass - 1)) * thisCarMass);
        rb.AddForce(forceDir, ForceMode.Impulse);       
        StartCoroutine("resumeAuto");
    }

    /// <summary>
    /// Tries up to 100 NavMesh points around the car's ground position and keeps the first one
    /// whose squared distance to every other car is at least 2, about 1.41 units. If none
    /// qualifies, the last candidate is returned anyway.
    /// </summary>
    protected Vector3 RandomRevivePosition() {
        Vector3 resultPosition = Vector3.zero;
        Vector3 v = new Vector3(transform.position.x, 0, transform.position.z);
        for (int i = 0; i < 100; i++) {
            resultPosition = RandomPointFromNavMesh(v, safePositionPadding);
            bool isClear = true;
            foreach (GameObject otherCar in carsController.cars) {
                if (otherCar != gameObject) {
                    Vector3 otherPosition = new Vector3(otherCar.transform.position.x, 0, otherCar.transform.position.z);
                    Vector3 v2 = otherPosition - resultPosition;
                    if (v2.sqrMagnitude < 2f) {
                        isClear = false;
                        break;
                    }
                }
            }
            if (isClear) {
                break;
            }
        }
        return resultPosition;
    }

    /// <summary>
    /// Asks RandomPoint for a point; with positionOff above 0, a point is rejected and retried (up
    /// to 100 times) when a NavMesh raycast of that length along +x, -x, +z or -z hits an edge.
    /// Without padding the first result is returned, and a failed RandomPoint returns Vector3.zero
    /// at once.
    /// </summary>
    protected Vector3 RandomPointFromNavMesh(Vector3 center, float positionOff = 1f) {
        for (int i = 0; i < 100; i++) {
            Vector3 randomPoint = Vector3.zero;
            if (RandomPoint(center, positionRange, out randomPoint)) {
                if (positionOff > 0) {
                    if (NavMesh.Raycast(randomPoint, new Vector3(randomPoint.x - positionOff, randomPoint.y, randomPoint.z), out _, 1)) {
                        continue;
                    }
                    if (NavMesh.Raycast(randomPoint, new Vector3(randomPoint.x + positionOff, randomPoint.y, randomPoint.z), out _, 1)) {
                        continue;
                    }
                    if (NavMesh.Raycast(randomPoint, new Vector3(randomPoint.x, randomPoint.y, randomPoint.z - positionOff), out _, 1)) {
                        continue;
                    }
                    if (NavMesh.Raycast(randomPoint, new Vector3(randomPoint.x, randomPoint.y, randomPoint.z + positionOff), out _, 1)) {
                        continue;
                    }
                }
                return randomPoint;
            }
            return randomPoint;
        }
        return Vector3.zero;
    }
    
    protected virtual void OnCarCollision(Vector3 collisionPoint, float carMass) {
    }
    
    public virtual void DidDie() {
    }
    
    /// <summary>
    /// Runs once per life; later calls return until Revive clears willDie. The last car to hit this
    /// one is recorded as killer and, if still alive, scores this car's score plus 1, so a victim
    /// with 2 points gives 3. The body capsule then becomes a trigger, so it no longer collides
    /// solidly.
    /// </summary>
    public virtual void CarWillExit() {
        if (willDie) {
            return;
        }
        willDie = true;
        if (lastCollisionCar != null) {
            Car lastCar = lastCollisionCar.GetComponent<Car>();
            killerCarInfoItem = lastCar.carInfoItem;
            if (!lastCar.GetWillDie()) {
                int addScore = scoreNumber + 1;
                lastCar.scoreNumber += addScore;
                lastCar.carInfoItem.killed += 1;
                lastCar.AddScore(addScore, this);
            }
        }
        CapsuleCollider bodyCapsule = carCollider.transform.Find("Body").GetComponent<CapsuleCollider>();
        bodyCapsule.isTrigger = true;
    }
    
    public bool GetWillDie() {
        return willDie;
    }
    
    /// <summary>
    /// Samples up to 300 points in a sphere of radius r around center and snaps the first one found
    /// within 1 unit of the NavMesh, in any area. If none is found, it returns false with
    /// Vector3.zero.
    /// </summary>
    private bool RandomPoint(Vector3 center, float r, out Vector3 result) {
        for (int i = 0; i < 300; i++) {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * r;
            if (NavMesh.SamplePosition(randomPoint, out NavMeshHit hit, 1f, -1)) {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }
    
    /// <summary>
    /// Does nothing in the arena mode. scoreNumber already includes the new points, since
    /// CarWillExit adds them first. Scale is 0.5 + scoreNumber*scaleRate and mass is 1 +
    /// scoreNumber*messRate, so 3 points give scale 0.8 and mass 1.15.
    /// </summary>
    protected virtual void AddScore(int targetKillNumber, Car targetCar) {
        if (GameManager.Instance.gameMode == GameMode.GameModeArena1) {
            return;
        }
        float s = 0.5f + scoreNumber * scaleRate;
        transform.DOScale(new UnityEngine.Vector3(s, s, s), 0.5f);
        Transform car_body = carBody.transform;
        car_body.DOKill();
        car_body.DOScale(Vector3.one * 1.2f, 0.15f).OnComplete(delegate {
            car_body.DOScale(Vector3.one, 0.15f);
        });
        // The Exit child's y scale is 0.6/s with a floor of 0.5: it is 0.75 at s = 0.8 and clamps
        // to 0.5 from s = 1.2.
        carExit.localScale = new Vector3(1f, Mathf.Max(0.6f / s, 0.5f), 1f);
        rb.mass = 1 + scoreNumber * messRate;
        Transform t = carModel.transform;
        carModel.transform.DOKill();
        Sequence seq = DOTween.Sequence();
        seq.Append(t.DOScale(Vector3.one * 1.25f, 0.28f));
        seq.Append(t.DOScale(Vector3.one, 0.18f));
    }
}
