/*
 * Quits the standalone player; Application.Quit is ignored in the editor.
 */
using UnityEngine;

public static class PCUtil
{
    public static void QuitApplication()
    {
        Application.Quit();
    }
}
