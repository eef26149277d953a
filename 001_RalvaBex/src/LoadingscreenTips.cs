/*
 * Cycles localized tips on a loading screen. The key list is shuffled once in Awake and the first
 * tip shown in Start, then a new tip follows every newTipTimer seconds.
 */
using System.Collections.Generic;
using LinqExtensions;
using TMPro;
using UnityEngine;

public class LoadingscreenTips : MonoBehaviour 
{
    [SerializeField] private TextMeshProUGUI textComponent;

    float timerRemaining;

    int currentIndex;

    [SerializeField] private List<string> localizationKeys = new List<string>();

    [SerializeField] private float newTipTimer = 5;

    private void Awake()
    {
        timerRemaining = newTipTimer;
        localizationKeys.Shuffle();
    }

    private void Start()
    {
        SetNewTip();
    }

    private void Update()
    {
        timerRemaining -= Time.deltaTime;

        if (timerRemaining <= 0) {
            // Reset to the full interval, so any overshoot from the frame is dropped.
            timerRemaining = newTipTimer;
            SetNewTip();
        }
    }

    private void SetNewTip()
    {
        GUIUtil.SetTextLocalization(textComponent, localizationKeys[currentIndex++]);

        // Wraps after the last key; with three keys, the shuffled list is shown in the order 0, 1,
        // 2, 0.
        if (currentIndex == localizationKeys.Count) {
            currentIndex = 0;
        }
    }
}
