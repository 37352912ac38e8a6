/*
 * Plays a particle effect spawned from the drop prefab at start. Then, every 13.6 seconds of
 * summed frame time, it restarts the frog's Animator with Play(0) and replays the particles.
 */
using UnityEngine;

public class FrogAnimation : MonoBehaviour
{
    public GameObject forgObj;
    public GameObject dropPrefab;

    private ParticleSystem dropParticle;
    private float timeOff;

    

    void Start()
    {
        var dropObj = Instantiate(dropPrefab, this.transform);
        dropObj.transform.localRotation = Quaternion.identity;
        dropObj.transform.localPosition = new Vector3(0.19f, 0, 4);
        dropParticle = dropObj.transform.Find("bo").GetComponent<ParticleSystem>();
        dropParticle.Play();
    }

    void Update()
    {
        timeOff += Time.deltaTime;
        if (timeOff >= 13.6)
        {
            forgObj.GetComponent<Animator>().Play(0);
            // Zeroing the timer discards any overshoot, so each cycle runs slightly past 13.6
            // seconds.
            timeOff = 0;
            Debug.Log("青蛙动画");
            dropParticle.Play();
        }
    }
}
