/*
 * Attached to a car's Exit child: when it leaves a Map-tagged collider while its car is below
 * height 0.7, that car starts exiting through CarWillExit.
 */
using UnityEngine;

public class CarExit : MonoBehaviour
{
    public GameObject carObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    
    private void Update() {
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Map")) {
            Car car = carObject.GetComponent<Car>();
            if (car.transform.position.y < 0.7f) {
                car.CarWillExit();
            }
        }
    }
}
