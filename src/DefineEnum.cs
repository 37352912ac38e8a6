/// <summary>
/// Enumerations shared across the game for HUD message kinds, the game's state sequence, play modes
/// and how an AI car moves.
/// </summary>
public enum HUDCategory
{
    HUDCategoryWaiting = 0,
    HUDCategorySuccess,
    HUDCategoryFail,
    HUDCategoryAlert
};

public enum GameState
{
    GameStateWaiting = 0,
    GameStateReadying,
    GameStatePlaying,
    GameStateVictory,
    GameStateResult,
    GameStateEnding
};

public enum GameMode
{
    GameModeNormal = 0,
    GameModeArena1
};

enum AICarMoveType
{
    AICarMoveTypeRotate = 0,
    AICarMoveTypeFollow,
};
