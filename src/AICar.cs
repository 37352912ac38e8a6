using UnityEngine;

/// <summary>
/// A car that drives itself as PlayerCar does and steers toward a target: another live car to follow,
/// or a random NavMesh point on the map. The chance to follow is the player's rank aiprobability.
/// </summary>
public class AICar : Car
{
    [Header("每秒最大转向角度")]
    public float angularSpeed = 120f;

    [Header("到达目标的距离")]
    public float reachDistance = 2f;

    private AICarMoveType moveType = AICarMoveType.AICarMoveTypeRotate;
    private GameObject targetCar;
    private Vector3 targetPoint = Vector3.positiveInfinity;

    protected override void Update()
    {
        base.Update();
        if (GameManager.Instance.gameState != GameState.GameStatePlaying || willDie)
        {
            return;
        }
        if (NeedNewTarget())
        {
            PickTarget();
        }
        Vector3 target = moveType == AICarMoveType.AICarMoveTypeFollow ? targetCar.transform.position : targetPoint;
        Vector3 dir = new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z);
        if (dir.sqrMagnitude < 0.01f)
        {
            return;
        }
        // Turns toward the target by at most angularSpeed degrees per second, the shorter way round.
        float current = transform.rotation.eulerAngles.y;
        float delta = Quaternion.LookRotation(dir).eulerAngles.y - current;
        if (delta > 180)
        {
            delta -= 360;
        }
        else if (delta < -180)
        {
            delta += 360;
        }
        float maxStep = angularSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, current + Mathf.Clamp(delta, -maxStep, maxStep), 0);
    }

    protected override void FixedUpdate()
    {
        if (GameManager.Instance.gameState == GameState.GameStatePlaying && !willDie && !disableAuto)
        {
            rb.velocity = Util.GetForceByAngles(transform.rotation.eulerAngles.y, currentSpeed);
        }
        else
        {
            base.FixedUpdate();
        }
    }

    /// <summary>
    /// A followed car is done with once it is gone, dying or reached; a point once it is reached.
    /// </summary>
    private bool NeedNewTarget()
    {
        if (moveType == AICarMoveType.AICarMoveTypeFollow)
        {
            return targetCar == null || targetCar.GetComponent<Car>().GetWillDie() || Reached(targetCar.transform.position);
        }
        return targetPoint.Equals(Vector3.positiveInfinity) || Reached(targetPoint);
    }

    private bool Reached(Vector3 target)
    {
        Vector3 d = new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z);
        return d.sqrMagnitude < reachDistance * reachDistance;
    }

    private void PickTarget()
    {
        CarLevelItem level = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
        float chance = level == null ? 0 : level.aiprobability;
        targetCar = Random.value < chance ? carsController.getOtherTarget(gameObject) : null;
        if (targetCar != null)
        {
            moveType = AICarMoveType.AICarMoveTypeFollow;
        }
        else
        {
            moveType = AICarMoveType.AICarMoveTypeRotate;
            targetPoint = RandomPointFromNavMesh(carsController.mapBox.transform.position);
        }
    }
}
