/// <summary>
/// Shared tuning values; they are static fields, so runtime changes affect every reader.
/// </summary>
public static class GameConfig
{
    /// <summary>
    /// 竞技场的激活等级
    /// </summary>
    public static int arenaActiveLevel = 11;

    /// <summary>
    /// 竞技场活动的时间长度
    /// </summary>
    public static int arenaTime = 60;

    /// <summary>
    /// ai的复活延长影响值
    /// </summary>
    public static float aiRevive = 0.5f;

    /// <summary>
    /// 准备开始倒计时时间
    /// </summary>
    public static int readyingTime = 3;

    /// <summary>
    /// 复活倒计时时间
    /// </summary>
    public static int revivingTime = 4;

    /// <summary>
    /// 车的总数量
    /// </summary>
    public static int carModelCount = 12;
}
