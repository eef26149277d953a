/*
 * Drops the last alternate directory separator and everything after it; without one, Remove(-1)
 * throws and the string is returned unchanged.
 */
using System.IO;

public static class PathUtils
{
    public static string TraverseUp(this string s)
    {
        int position = s.LastIndexOf(Path.AltDirectorySeparatorChar);
        try
        {
            return s.Remove(position);
        }
        catch (System.ArgumentOutOfRangeException)
        {
            return s;
        }
    }
}
