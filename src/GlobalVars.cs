using UnityEngine;

/// <summary>
/// State the scripts share across scenes.
/// </summary>
public static class GlobalVars
{
    public static string playerName;
    // The planet whose level-select scene the levels return to; Jungull is the only one here.
    public static string planetName = "Jungull";
    public static string lang;
    public static string loadingLevel;
    public static string pickedQar;
    public static string action;

    public static int hammerName;
    public static int shieldName;
    public static int coins;
    public static int qarCount;
    public static int enemiesInArea;
    public static int dragonsKilled;
    // 1 means muted.
    public static int isSound;
    public static int isMusic;

    public static float health;
    public static float hammerEnergy;
    // Height stretch of the menu buttons on wide screens; 1 on 4:3.
    public static float whFactor = 1;

    // The paid full version; nothing in this code sets it.
    public static bool unlock;
    public static bool isPause;
    public static bool inAction;
    public static bool finish;
    // The key is carried.
    public static bool banali1;
    // false is easy, true is normal.
    public static bool gameMode;
    public static bool action1;
    public static bool teleport;
    public static bool isDoorOpen;

    public static GameObject helpManager;
    public static GameObject fondMusic;

    public static Vector3 checkPoint;
}
