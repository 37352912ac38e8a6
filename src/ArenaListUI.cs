/*
 * Arena list buttons: closing the list, or picking arena mode and opening the reward view.
 */
using UnityEngine;

public class ArenaListUI : MonoBehaviour
{
    public void ArenaCloseAction()
    {
        UIManager.Instance.CloseArenaList();
    }

    public void ArenaTimeLimitAction()
    {
        GameManager.Instance.gameMode = GameMode.GameModeArena1;
        UIManager.Instance.ShowRewardView();
    }
}
