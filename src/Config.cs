/// <summary>
/// Game settings; fields, so that a host or test can switch debug on.
/// </summary>
public static class Config
{
    /// <summary>
    /// Must not exceed LevelManager's table of levels.
    /// </summary>
    public static int LevelsCount = 50;

    public static bool Debug = false;
    public static int DebugLevel = 0;
    public static bool LogToConsole = true;

    public static bool EditLevelMode = false;
    public static int EditLevel = 0;
}
