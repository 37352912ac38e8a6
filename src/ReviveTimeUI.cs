/*
 * Shows a revive countdown that ticks once per second with a scale pulse, and removes its own
 * object when the count runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReviveTimeUI : MonoBehaviour
{
    public GameObject timeObj;
    public GameObject killerObj;

    float timeOff;
    int leftTime;

    // Use this for initialization
    void Start()
    {
        leftTime = GameConfig.revivingTime;
        // The label shows one less than leftTime, and the object goes at leftTime 1: with
        // revivingTime 4 it reads 3, 2, 1, then is destroyed.
        timeObj.GetComponent<Text>().text = (leftTime - 1) + "";
    }

    void Update()
    {
        timeOff += Time.deltaTime;
        if(timeOff >= 1) {
            leftTime--;
            if(leftTime == 1) {
                GameObject.Destroy(this.gameObject);
            } else {
                timeOff = 0;
                timeObj.GetComponent<Text>().text = (leftTime - 1) + "";
                Sequence mSequence = DOTween.Sequence();
                mSequence.Append(timeObj.transform.DOScale(new Vector3(2, 2, 1), 0.1f));
                mSequence.Append(timeObj.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutQuart));
            }
        }
    }
}
