/*
 * Shows a random victory line each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryUI : MonoBehaviour
{
    [Header("胜利文本")]
    public GameObject victoryTipGameObject;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update () {
		
	}

    private void OnEnable() {
        string[] strs = new string[] {
            "You are too strong!",
            "You have improved your skill!",
            "What a wonderful show!",
            "Winner Winner Chicken Dinner"
        };

        // Random.Range with int arguments excludes the upper bound, so any of the four lines can
        // be picked, indices 0 to 3.
        victoryTipGameObject.GetComponent<Text>().text = strs[Random.Range(0, strs.Length)];
    }
}
