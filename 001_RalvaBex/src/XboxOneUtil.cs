/*
 * Static hooks for Xbox One platform services; each one returns early unless running on Xbox One
 * with a PSI instance present.
 */
using UnityEngine;
using ZENTAVIO;

public static class XboxOneUtil
{
    public static void OnSwitchUserButtonPressed()
    {
        if (!PlatformUtil.IsXboxOne)
            return;
        
        if (PSI.Instance == null)
            return;
    }
    
    public static void UpdateRichPresence(string presenceString)
    {
        if (!PlatformUtil.IsXboxOne)
            return;
        
        if (PSI.Instance == null)
            return;
        
        // Null or empty presence strings are ignored; otherwise the new presence text is logged.
        if (string.IsNullOrEmpty(presenceString))
            return;
        
        Debug.Log("XboxOneUtil::UpdateRichPresence to: " + presenceString);
    }
    
    public static void UpdateGameProgress(float progress)
    {
        if (!PlatformUtil.IsXboxOne)
            return;
        
        if (PSI.Instance == null)
            return;
    }
}
