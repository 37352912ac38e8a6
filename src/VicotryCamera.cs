using UnityEngine;

public class VicotryCamera : MonoBehaviour
{
    [Header("胜利粒子")]
    public GameObject victoryEF;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable() {
        // Replays the particles each time the camera is enabled.
        victoryEF.GetComponent<ParticleSystem>().Play();
    }
}
