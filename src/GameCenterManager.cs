/*
 * Start calls LoginLeaderBoard, whose body is empty like OpenLeaderboard's; ReportScore only
 * returns early for scores at or below zero.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
public class GameCenterManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        LoginLeaderBoard();
	}
	
    private static void LoginLeaderBoard()
    {
    }
    public static void OpenLeaderboard()
    {
    }
    public static void ReportScore(int score)
    {
        if (score <= 0)
        {
            return;
        }
    }
}
