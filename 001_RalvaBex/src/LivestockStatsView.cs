using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats of the player's pen of the selected kind: animals, health, food and water, and the
/// produce per day. A pen the player does not own shows the not-owned panel instead.
/// </summary>
public class LivestockStatsView : MonoBehaviour
{
    [SerializeField] private GameObject ownedContainer;
    [SerializeField] private GameObject notOwnedContainer;
    [SerializeField] private TextMeshProUGUI textAnimals;
    [SerializeField] private Image imageHealthBar;
    [SerializeField] private Image imageFoodBar;
    [SerializeField] private Image imageWaterBar;
    [SerializeField] private TextMeshProUGUI textProductionPerDay;

    public void UpdateView(PenObject pen, string penIdentifier)
    {
        GUIUtil.SetActive(ownedContainer, pen != null);
        GUIUtil.SetActive(notOwnedContainer, pen == null);

        if (pen == null)
        {
            return;
        }

        PenData penData = pen.GetPenData();
        GUIUtil.SetText(textAnimals, penData.CurrentAnimalCount + "/" + penData.MaxAnimalCapacity);
        // Health runs from 0 to 100, food and water from 0 to 1.
        GUIUtil.SetImageFillAmount(imageHealthBar, penData.HealthPercentage / 100f);
        GUIUtil.SetImageFillAmount(imageFoodBar, (float)penData.foodPercentage);
        GUIUtil.SetImageFillAmount(imageWaterBar, (float)penData.waterPercentage);
        GUIUtil.SetText(textProductionPerDay, Mathf.RoundToInt(pen.GetTotalProduceProductionPerDay()).ToString());
    }
}
