/*
 * Keeps the match's car list and applies match-level rules to it. While the match runs and time is
 * not up, Update shrinks the map box, toggles the local NavMesh builder's dynamic rebuilds and, in
 * the arena mode, counts down the remaining time. Cars report deaths through CarDie, which revives
 * or removes them. GameBegin sets the shrink rate and the NavMesh update period and activates
 * computer cars after short random delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class CarsController : MonoBehaviour {
    [HideInInspector]
    public List<GameObject> cars = new List<GameObject>();
    [HideInInspector]
    public GameObject playerCar;
    [HideInInspector]
    public List<CarInfoItem> carInfoList = new List<CarInfoItem>();
    public GameObject mapBox;
    [HideInInspector]
    public string killerName;

    /// <summary>
    /// Holds, for each exact point, the last time CollisionEF allowed an effect there.
    /// </summary>
    private Dictionary<Vector3, DateTime> collisionEFTime = new Dictionary<Vector3, DateTime>();

    [HideInInspector]
    public List<CarInfoItem> killCarInfoList = new List<CarInfoItem>();
    private LocalNavMeshBuilder localNavMesh;
    /// <summary>
    /// Fraction of the original map size lost per second; GameBegin replaces it.
    /// </summary>
    private float mapScaleRate = 0.01f;
    private Vector3 originMapScale;
    private float timeAdd = 0.0f;

    private void Start() {
        localNavMesh = mapBox.transform.GetComponentInChildren<LocalNavMeshBuilder>();
        originMapScale = mapBox.transform.localScale;
    }
    
    private void Update() {
        if (GameManager.Instance.gameState != GameState.GameStateReadying && GameManager.Instance.gameState != GameState.GameStateWaiting) {
            if (!GameManager.Instance.timeUp) {
                Vector3 mapScale = mapBox.transform.localScale;
                // Shrinking continues while either axis is above its minimum fraction, and both
                // axes shrink together. At rate 0.01, each axis loses 1% of its original size per
                // second, so reaching half size takes 50 seconds. With one car or fewer, dynamic
                // NavMesh updates are switched off.
                if (cars.Count > 1) {
                    if (mapScale.x > originMapScale.x * GameManager.Instance.mapMinScale.x ||
                        mapScale.z > originMapScale.z * GameManager.Instance.mapMinScale.z) {
                        mapBox.transform.localScale = new Vector3(mapScale.x - Time.deltaTime * originMapScale.x * mapScaleRate, mapScale.y,
                            mapScale.z - Time.deltaTime * originMapScale.z * mapScaleRate);
                        localNavMesh.disableDymicNavMesh = false;
                    } else {
                        localNavMesh.disableDymicNavMesh = true;
                    }
                } else {
                    localNavMesh.disableDymicNavMesh = true;
                }

                if (cars.Count > 1 && GameManager.Instance.gameMode == GameMode.GameModeArena1) {
                    timeAdd += Time.deltaTime;
                    // The counter resets to 0, so time beyond a whole second is dropped. timeUp
                    // becomes true when leftTime reaches 0.
                    if (timeAdd >= 1) {
                        GameManager.Instance.leftTime--;
                        GameManager.Instance.timeUp = GameManager.Instance.leftTime == 0;
                        timeAdd = 0;
                    }
                }
            }
        }
    }

    public GameObject getOtherTarget(GameObject thisGameObject) {
        GameObject other = thisGameObject;
        List<GameObject> liveCars = LiveCar();
        // Returns null with one live car or none. Otherwise the random picks repeat until one
        // differs from the caller, which ends because another live car exists.
        if (liveCars.Count <= 1) return null;
        while (other == thisGameObject) {
            int index = UnityEngine.Random.Range(0, liveCars.Count);
            other = liveCars[index];
        }
        return other;
    }

    public List<GameObject> LiveCar() {
        List<GameObject> lives = new List<GameObject>();
        for (int i = 0; i < cars.Count; i++) {
            GameObject g = cars[i];
            if (IsCarLive(g)) {
                lives.Add(g);
            }
        }
        return lives;
    }

    public int LiveCarCount() {
        int count = 0;
        for (int i = 0; i < cars.Count; i++) {
            if (IsCarLive(cars[i])) {
                count++;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Allows an effect the first time a point is seen, or more than 500 ms after the last allowed
    /// one, and then restamps the time. Repeats at 300 ms return false; one at 600 ms returns true.
    /// </summary>
    public bool CollisionEF(Vector3 collisionPoint) {
        DateTime nowTime = DateTime.Now;
        if (!collisionEFTime.ContainsKey(collisionPoint)) {
            collisionEFTime[collisionPoint] = nowTime;
            return true;
        }
        DateTime lastTime = collisionEFTime[collisionPoint];
        TimeSpan t1 = new TimeSpan(nowTime.Ticks);
        TimeSpan t2 = new TimeSpan(lastTime.Ticks);
        TimeSpan t3 = t1.Subtract(t2).Duration();
        if (t3.TotalMilliseconds > 500) {
            collisionEFTime[collisionPoint] = nowTime;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// In the arena mode, a car with more than 1 life left is revived: at once if it is the only
    /// listed car, after a delay otherwise. Any other car gets DidDie, is removed from cars, is
    /// destroyed after 2 seconds and is cleared as playerCar. With leftLife 2 the car revives and
    /// drops to 1, so its next death removes it.
    /// </summary>
    public void CarDie(GameObject gameObject) {
        Car carScript = gameObject.GetComponent<Car>();
        if (GameManager.Instance.gameMode == GameMode.GameModeArena1 && carScript.leftLife > 1) {
            if (cars.Count == 1) {
                carScript.Revive();
            } else {
                carScript.DelayRevive();
            }
        } else {
            gameObject.GetComponent<Car>().DidDie();
            int index = cars.IndexOf(gameObject);
            cars.RemoveAt(index);
            Destroy(gameObject, 2f);
            if (gameObject == playerCar) {
                playerCar = null;
            }
        }
    }

    private bool IsCarLive(GameObject g) {
        // Unity's null check also treats destroyed objects as null, so those count as not live.
        if (g == null) return false;
        Car carScript = g.GetComponent<Car>();
        return !carScript.GetWillDie();
    }
    
    public bool PlayerIsLive() {
        return IsCarLive(playerCar);
    }
    
    public void GameBegin() {
        // In the arena mode the same factor speeds up shrinking and shortens the NavMesh update
        // period.
        mapScaleRate = GameManager.Instance.mapScaleRate * (GameManager.Instance.gameMode == GameMode.GameModeArena1 ? GameManager.Instance.arenaMapScaleRateAdd : 1.0f);
        localNavMesh.updateTimeDuration = 1.5f / (GameManager.Instance.gameMode == GameMode.GameModeArena1 ? GameManager.Instance.arenaMapScaleRateAdd : 1.0f);
        localNavMesh.disableDymicNavMesh = false;
        carInfoList = new List<CarInfoItem>();
        for (int i = 0; i < cars.Count; i++) {
            GameObject g = cars[i];
            Car carScript = g.GetComponent<Car>();
            carScript.BeginGame();
            if (g != playerCar) {
                // Random.Range with ints excludes 20, so each delay is between 0 and 1.9 seconds.
                int randomSeconds = UnityEngine.Random.Range(0, 20);
                StartCoroutine(ExecuteAfterTime(g, randomSeconds / 10.0f));
            }
            carInfoList.Add(carScript.carInfoItem);
        }
    }
    
    IEnumerator ExecuteAfterTime(GameObject car, float time) {
        yield return new WaitForSeconds(time);
        car.SetActive(true);
    }
    
    public bool GameOver() {
        if (GameManager.Instance.gameMode == GameMode.GameModeNormal) {
            // The normal mode ends when the player is gone or one car remains; other modes also
            // end when timeUp is set.
            return playerCar == null || cars.Count == 1;
        }
        return playerCar == null || cars.Count == 1 || GameManager.Instance.timeUp;
    }
    
    public bool Victory() {
        return PlayerIsLive() && cars.Count == 1;
    }
    
    public int PlayerLeftLife() {
        if (playerCar == null) {
            return 0;
        }
        return playerCar.GetComponent<Car>().leftLife;
    }
    
    /// <summary>
    /// Requires playerCar to be set.
    /// </summary>
    public void SetPlayerLeftLife(int life) {
        playerCar.GetComponent<Car>().leftLife = life;
    }

    public void DebugVictory() {
        List<GameObject> others = new List<GameObject>();
        foreach (GameObject car in cars) {
            Car carScript = car.GetComponent<Car>();
            if (!carScript.GetWillDie() && car != playerCar) {
                // Sends every live non-player car into CarWillExit.
                carScript.CarWillExit();
            }
        }
    }
}
