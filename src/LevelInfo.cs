/// <summary>
/// Holds level settings and counters as static fields shared by all code, with the level starting
/// at zero.
/// </summary>
public class LevelInfo
{
    public static int currentlevel = 0;
    public static int envType;
    public static float levelTime;
    public static int levelType;
    public static int distanceToTravel;
    public static int driftCount;
    public static int airTime;
    public static int speedTime;
    public static int distriction;
}
