/*
 * Renders one job-board entry in a selectable scroller cell. It shows a localized title, a
 * subtitle with a right-to-left check and a description, the reward and an optional bonus as
 * currency, the target time converted from seconds, and a row of equipment icons. Each refresh
 * also matches the cell's dataIndex against the owner's SelectedCell to replay or reset the select
 * effect. Pointer clicks are handed to the owner.
 */
using EnhancedUI.EnhancedScroller;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    public class JobsBoardTableCell : SelectableTableViewCell, IPointerClickHandler
    {
        #region serialized data

        [SerializeField]
        private TextMeshProUGUI textTitle;

        [SerializeField]
        private TextMeshProUGUI textSubTitle;

        [SerializeField]
        private TextMeshProUGUI textDescription;

        [SerializeField]
        private TextMeshProUGUI textRewardMoney;

        [SerializeField]
        private TextMeshProUGUI textTime;

        [SerializeField]
        private TextMeshProUGUI textBonusRewardMoney;

        [SerializeField]
        private TextMeshProUGUI textCurrencyRewardBonus;

    #endregion

    private JobBoardViewCellData cachedData;

    [SerializeField]
    private Image[] imagesEquipment = { };

    public override void RefreshCellView()
    {
        base.RefreshCellView();
        GUIUtil.SetTextLocalization(textTitle, cachedData.titleKey);
        GUIUtil.SetTextLocalizationWithRTLCheck(textSubTitle, cachedData.subTitleKey);
        GUIUtil.SetTextLocalization(textDescription, cachedData.descriptionKey);
        GUIUtil.SetText(textRewardMoney, UnitsUtil.CurrencyToString(cachedData.moneyReward));

        // Without a bonus, the amount shows "--" and the bonus currency label is hidden.
        if (cachedData.rewardBonus)
        {
            GUIUtil.SetText(textBonusRewardMoney, UnitsUtil.CurrencyToString(cachedData.bonusMoneyReward));
            textCurrencyRewardBonus.gameObject.SetActive(true);
        }
        else
        {
            textCurrencyRewardBonus.gameObject.SetActive(false);
            GUIUtil.SetText(textBonusRewardMoney, "--");
        }
        GUIUtil.SetText(textTime, TimeUtil.GetStringTimeFormSeconds(cachedData.targetJobTime));

        // Slots are filled in order and the rest are hidden: with two icon names and four images,
        // slots 0 and 1 show icons and slots 2 and 3 are hidden. A null name list hides every
        // slot.
        for (int i = 0; i < imagesEquipment.Length; i++)
        {
            var image = imagesEquipment[i];

            if (cachedData.presentedEquipmentIconsNames != null && i < cachedData.presentedEquipmentIconsNames.Count)
            {
                image.gameObject.SetActive(true);
                IconResources.LoadIconToImage(image, IconFolderTypes.Vehicles, IconSizeTypes.X128, cachedData.presentedEquipmentIconsNames[i]);
                // When the vehicle lookup leaves the image without a sprite, the same name is
                // tried in the attachments folder.
                if (image.sprite == null)
            {
                    IconResources.LoadIconToImage(image, IconFolderTypes.Attachments, IconSizeTypes.X128, cachedData.presentedEquipmentIconsNames[i]);
            }
            }
            else
            {
                image.gameObject.SetActive(false);
            }
        }

        if (dataIndex == owner.SelectedCell)
        {
            if (effectSelectDeselect != null)
            {
                effectSelectDeselect.ResetTweensManual();
                effectSelectDeselect.Play(true);
            }
        }
        else
        {
            // Like the selected branch, this one skips an unassigned effectSelectDeselect.
            if (effectSelectDeselect != null)
            {
                effectSelectDeselect.ResetTweensManual();
            }
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignores clicks while no owner is set or while dataIndex is -1.
        if (owner != null && dataIndex != -1)
        {
            owner.OnSelectCellEvent(dataIndex);
        }
    }

    /// <summary>
    /// JobsBoardTableView.GetCellView calls RefreshCellView right after this, and that call draws
    /// every field from the stored data.
    /// </summary>
    public void SetCellData(JobBoardViewCellData data)
    {
        cachedData = data;
        Refresh();
    }
}
