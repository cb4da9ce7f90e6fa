using UnityEngine;

/// <summary>
/// Platform flags, read from Application each time.
/// </summary>
public static class Const
{
    public static bool isMobile => Application.isMobilePlatform;
    public static bool isDesktop => !isMobile;
    public static bool isEditor => Application.isEditor;
}
