namespace FENRIREX
{
    /// <summary>
    /// The icon set shown for input: keyboard and mouse or a console-style controller. The other
    /// names are what some views test for, and mean the same two sets.
    /// </summary>
    public enum FENRIREXIconPlatformTypes
    {
        PC,
        Console,
        Keyboard = PC,
        MouseKeyboard = PC,
        PCKeyboard = PC,
        Xbox = Console,
        PLATFORM_TYPE_CONSOLE = Console,
    }
}
