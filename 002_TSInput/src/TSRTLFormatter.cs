/*
 * Sets the right-to-left flag of a TextMeshPro label from the current language, and can also
 * mirror its horizontal alignment. Start waits until the localization instance exists and has a
 * language, applies both settings, and then repeats them on every OnLocalizationUpdated event. The
 * alignment that was replaced is remembered so that it can be restored when a left-to-right
 * language returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TSRTLFormatter : MonoBehaviour
{
    [SerializeField] private bool changeAlignmentForArabic = false;

    /// <summary>
    /// Alignment that was in place before it was switched to a right-hand one, restored when the
    /// language is no longer right-to-left.
    /// </summary>
    private TMPro.TextAlignmentOptions? prevAlign = null;
    /// <summary>
    /// Direction seen at the last alignment check; null until the first check, so the first check
    /// always runs.
    /// </summary>
    private bool? prev = null;

    private TMPro.TextMeshProUGUI text;

    IEnumerator Start()
    {
        text = GetComponent<TMPro.TextMeshProUGUI>();

        while (!SingleSceneSingleton<TSLocalization>.Exists)
        {
            yield return null;
        }

        while (SingleSceneSingleton<TSLocalization>.Instance.CurrentLanguage == null)
        {
            yield return null;
        }

        TSLocalization.OnLocalizationUpdated += OnLocalizationUpdated;
        
        UpdateRTL();
        CheckAlignment();
    }

    private void OnDestroy()
    {
        TSLocalization.OnLocalizationUpdated -= OnLocalizationUpdated;    
    }

    public void SetAlignmentForArabic(bool state)
    {
        changeAlignmentForArabic = state;
    }

    void OnLocalizationUpdated()
    {
        UpdateRTL();
        CheckAlignment();
    }

    void UpdateRTL()
    {
        if (text == null)
        {
            return;
        }

        bool rtl = TSLocalization.Instance.CurrentLanguage.isRightToLeft;
        text.isRightToLeftText = rtl;
    }

    void CheckAlignment()
    {
        if (!changeAlignmentForArabic || text == null)
        {
            return;
        }
        
        // Alignment changes only when the direction differs from the last check, so repeated
        // updates for the same direction do not overwrite prevAlign.
        if (!prev.HasValue || prev.Value != TSLocalization.Instance.CurrentLanguage.isRightToLeft)
        {
            bool rtl = TSLocalization.Instance.CurrentLanguage.isRightToLeft;
            prev = rtl;

            if (rtl)
            {
                // These ranges compare TextAlignmentOptions by their numeric values, so each row
                // of alignments is matched by the enum's ordering. Alignments outside the three
                // ranges are left unchanged, and prevAlign is not updated for them.
                if (text.alignment >= TMPro.TextAlignmentOptions.BottomLeft && text.alignment <= TMPro.TextAlignmentOptions.BottomRight)
                {
                    prevAlign = text.alignment;
                    text.alignment = TMPro.TextAlignmentOptions.BottomRight;
                    return;
                }
                else if (text.alignment >= TMPro.TextAlignmentOptions.Left && text.alignment <= TMPro.TextAlignmentOptions.Center)
                {
                    prevAlign = text.alignment;
                    text.alignment = TMPro.TextAlignmentOptions.Right;
                    return;
                }
                else if (text.alignment >= TMPro.TextAlignmentOptions.TopLeft && text.alignment <= TMPro.TextAlignmentOptions.TopRight)
                {
                    prevAlign = text.alignment;
                    text.alignment = TMPro.TextAlignmentOptions.TopRight;
                    return;
                }
            }
            else
            {
                if (prevAlign != null)
                {
                    text.alignment = prevAlign.Value;
                }
            }
        }
    }
}
