/*
 * Lists the jobs a job board offers, with the board owner's avatar, name and reputation, and lets
 * the player accept the selected job with submit or leave with cancel. SetTargetJobsBoard must be
 * called before the view is enabled. OnViewEnabled then pulls fresh view data from the board,
 * fills the table and selects the first row. The isInputEnabled flag is cleared when the view
 * starts to appear and is set once it has fully appeared.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using TSInput;
using Player = Rewired.Player;

public class JobsBoardViewController : BaseIngameOptionsViewController
{
    private JobBoardHandler jobBoard;
    private bool isInputEnabled = false;

    #region UNITY METHODS
		
    private void Awake()
    {
        tableView.SetOnCellClickAction(CellClickAction);
    }

    private void Update()
    {
        if (PlayerInput == null)
            return;

        if (PlayerInput.GetButtonDown("UISubmit")) OnPressAccept();
        else if (PlayerInput.GetButtonDown("UICancel")) OnPressDecline();
    }

    #endregion

    #region VIEWCONTROLLER METHODS
    public void SetTargetJobsBoard(JobBoardHandler jobBoard)
    {
        this.jobBoard = jobBoard;
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        isInputEnabled = false;
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        // If no board has been set, the table keeps its previous rows.
        if (jobBoard == null)
            return;

        JobBoardViewData jobBoardViewData = jobBoard.GetJobsBoardViewData();

        HandleJobsBoardData(jobBoardViewData);

        tableView.ReloadData();
        // ViewDidAppear selects row 0 again, so the first job is highlighted even when this enable
        // step returned early without data.
        tableView.SelectCell(0, false);
    }

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        isInputEnabled = true;
        tableView.SelectCell(0, false);
    }
    #endregion


    #region CELL ACTION DELEGATES
    public void CellClickAction()
    {
    }

    #endregion

    #region PRIVATE METHODS

    private void OnPressDecline()
    {
        if (NavigationController == null || NavigationController.IsInTransition) return;

        Back();
    }

    public void OnPressAccept()
    {
        // Presses are ignored while the navigation controller is missing or in the middle of a
        // transition.
        if (NavigationController == null || NavigationController.IsInTransition) return;

        // The view is popped first. The selected job index is read from the table afterwards and
        // passed to the board, which accepts that job.
        Back();

        if (jobBoard != null)
            jobBoard.AcceptAvailableJob(tableView.GetSelectedJobIndex());
    }

	private void HandleJobsBoardData(JobBoardViewData data)
	{
		tableView.SetJobsData(data.jobs);

		IconResources.LoadIconToImage(imageAvatar, IconFolderTypes.Owners, IconSizeTypes.X256, data.farmerAvaterFile);
		GUIUtil.SetTextLocalization(textFarmerName, data.farmerNameKey);
		GUIUtil.SetImageFillAmount(imageRepuationFillerBar, data.farmerReputation);
	}

    #endregion

    #region PROPERTIES

    private Player PlayerInput { get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); } }

    #endregion

    #region INSPECTOR VARIABLES

	[SerializeField] private Image imageAvatar;
	[SerializeField] private TextMeshProUGUI textFarmerName;
	[SerializeField] private Image imageRepuationFillerBar;

	[SerializeField] private JobsBoardTableView tableView;

    #endregion
}
