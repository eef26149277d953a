/*
 * Shows one stored product as an icon, a fill bar and a rounded amount, and lets a container sort
 * and recolor these entries. SetData binds the product info and its capacity, UpdateAmount changes
 * only the amount, and both refresh the bar and text through UpdateUI.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttachmentStorageIndicator : MonoBehaviour, IComparable<AttachmentStorageIndicator>
{
    private double maxValue;
    [SerializeField]
    private TextMeshProUGUI storageAmount;
    [SerializeField]
    private Image storageImage;
    [SerializeField]
    private Image storageProgress;
    [HideInInspector]
    public FarmStorageTypeInfo storageInfo;

    private Color defaultColor;
    [SerializeField]
    private Color grayedOutColor;


	private void Awake()
	{
        // Captures the icon tint set in the scene so SetDefaultColor can restore it after graying
        // out.
        defaultColor = storageImage.color;
    }

    public void SetDefaultColor()
    {
        storageImage.color = defaultColor;
    }

	public void SetGrayedOutColor()
	{
        storageImage.color = grayedOutColor;
	}

	public void SetData(FarmStorageTypeInfo storageInfo, double maxValue)
    {
        this.storageInfo = storageInfo;
        this.maxValue = maxValue;
        UpdateUI();
        storageImage.sprite = ProductImageReferencer.instance.GetSprite(storageInfo.StorageType);
    }

    public void OverrideImage(FarmStorageType farmStorageType)
    {
        storageImage.sprite = ProductImageReferencer.instance.GetSprite(farmStorageType);
    }

    public void UpdateAmount(double newValue)
    {
        storageInfo.Amount = newValue;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Fill is the amount over the capacity passed to SetData; e.g. 250 of 1000 fills a quarter
        // of the bar, and the text shows 250.
        storageProgress.fillAmount = (float)(storageInfo.Amount / maxValue);
        storageAmount.SetText(Mathf.RoundToInt((float)storageInfo.Amount).ToString());
    }

    public int CompareTo(AttachmentStorageIndicator other)
    {
        // Ordering is delegated to the bound storage info, so sorting a list of indicators follows
        // that type's comparison.
        return storageInfo.CompareTo(other.storageInfo);
    }
}
