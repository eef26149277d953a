/*
 * Shows the farm workers table with localized column headers. Header texts are set each time the
 * view is about to appear. The cell data is taken again from FarmWorkersManager both then and on
 * every frame in Update, so worker progress in the table stays current. OnViewEnabled reloads the
 * table.
 */
using TMPro;
using System.Collections.Generic;

public class WorkersViewController : BaseIngameOptionsViewController
{
    #region Private Fields
    [UnityEngine.SerializeField]
    private WorkersViewHandler workersViewHandler;

    [UnityEngine.SerializeField]
    private TextMeshProUGUI workersTitleText;
    [UnityEngine.SerializeField]
    private TextMeshProUGUI plotTitleText;
    [UnityEngine.SerializeField]
    private TextMeshProUGUI equipmentTitleText;
    [UnityEngine.SerializeField]
    private TextMeshProUGUI labourCostTitleText;
    [UnityEngine.SerializeField]
    private TextMeshProUGUI timeToCompleteTitleText;
    #endregion

    #region Static References
    private FarmWorkersManager FarmWorkersManager
    {
        get { return SingleSceneSingleton<FarmWorkersManager>.Instance; }
    }
    #endregion

    #region UnityEvent Functions
    private void Update()
    {
        // Runs every frame while this component is enabled, fetching the list from the manager
        // each time.
        SetCellData();
    }

    #endregion

    #region Override TSController Functions
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        SetHeaderText();
        SetCellData();
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        workersViewHandler.ReloadData();
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
    }

    #endregion

    #region Private Functions

    private void SetCellData()
    {
        // Without a FarmWorkersManager the handler keeps the data it already has.
        if(SingleSceneSingleton<FarmWorkersManager>.Exists)
        {
            List<FarmWorkerProgressionViewData> farmWorkerCells = FarmWorkersManager.GetProgressionViewDataList();
            workersViewHandler.SetCellData(farmWorkerCells);
        }
    }

    private void SetHeaderText()
    {
        GUIUtil.SetTextLocalization(workersTitleText, "common_workers");
        GUIUtil.SetTextLocalization(plotTitleText, "common_plot");
        GUIUtil.SetTextLocalization(equipmentTitleText, "common_equipment");
        GUIUtil.SetTextLocalization(labourCostTitleText, "workers_header_labourcost");
        GUIUtil.SetTextLocalization(timeToCompleteTitleText, "workers_header_timetocomplete");
    }
    #endregion

}
