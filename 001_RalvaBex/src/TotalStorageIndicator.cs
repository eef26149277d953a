/*
 * Displays a storage level as a fill bar and a rounded number. SetData sets both the current and
 * the maximum value, UpdateAmount changes only the current one, and both redraw at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the total storage for the vehicles.
/// </summary>
public class TotalStorageIndicator : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI storageAmount;
    [SerializeField] private Image storageImage;
    [SerializeField] private Image storageProgress;

    private double maxValue;
    public double currentValue;
    
    public void SetData(double currentValue, double maxValue) {
        this.currentValue = currentValue;
        this.maxValue = maxValue;
        
        UpdateUI();
    }

    public void UpdateAmount(double newValue) {
        this.currentValue = newValue;
        UpdateUI();
    }

    private void UpdateUI() {
        // Fill is current over max, e.g. 30 of 120 gives 0.25, and the label rounds 29.7 to 30.
        storageProgress.fillAmount = (float) (currentValue / maxValue); 
        storageAmount.SetText(Mathf.RoundToInt((float) currentValue).ToString());
    }
}
