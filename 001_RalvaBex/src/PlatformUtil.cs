/// <summary>
/// The running platform. This build is the PC standalone player: not the editor, not a console.
/// </summary>
public static class PlatformUtil
{
    public static bool IsPC => true;
    public static bool IsXboxOne => false;
    public static bool IsXboxOneS => false;
    public static bool IsXboxOneX => false;
    public static bool IsPS4 => false;
    public static bool IsPS4Pro => false;
    public static bool IsConsole => IsXboxOne || IsPS4;
    public static bool UsingMetal => false;
    public static bool IsRunningInEditor => false;
}
