using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System;
using FENRIREX;
using TSInput;

public class ExampleTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region serialized params

    // note that any SerializeFields are available in the Unity inspector
    [SerializeField]
	private EnhancedScroller scroller;
	[SerializeField]
	private ExampleTableViewCell cellPrefab;

	//prefab amount
	[SerializeField]
	private int cellAmount;
	#endregion

	public int SelectedCell;
	private bool allowNavigation;

	private float inputSelectCellTimeLeft;
	public float jumpToCellTime = 0.4f;
	private float inputSelectCellCooldown = 0.25f;

	#region unity methods
	private void Update()
	{
		// While the cooldown runs, all input is skipped, number keys included.
		if (inputSelectCellTimeLeft > 0f)
		{
			inputSelectCellTimeLeft -= Time.unscaledDeltaTime;
			return;
		}
		if (!allowNavigation) return;
		if (!TSInputManager.Exists) return;

		var player = TSInputManager.Instance.GetPrimaryPlayer();

		float vertical = 0f;

		if (player != null)
		{
			// On a horizontal scroller the horizontal axis stands in for up and down, so positive
			// values move to the previous cell.
			if (scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal)
			{
				vertical = player.GetAxis("UIHorizontal");
			}
			else
			{
				vertical = player.GetAxis("UIVertical");
			}
		}
		// The 0.2 dead zone stops slight stick drift from moving the selection.
		if (vertical > 0.2f)
		{
			inputSelectCellTimeLeft = inputSelectCellCooldown;
			SelectCell(SelectedCell - 1, true);
		}
		else if (vertical < -0.2f)
		{
			SelectCell(SelectedCell + 1, true);
		}

		// Number keys map 1 to 9 to indexes 0 to 8 and 0 to index 9; an index past the cell count
		// is ignored by SelectCell.
		if (Input.GetKeyDown(KeyCode.Alpha1)) { SelectCell(0, false); }
		if (Input.GetKeyDown(KeyCode.Alpha2)) { SelectCell(1, false); }
		if (Input.GetKeyDown(KeyCode.Alpha3)) { SelectCell(2, false); }
		if (Input.GetKeyDown(KeyCode.Alpha4)) { SelectCell(3, false); }
		if (Input.GetKeyDown(KeyCode.Alpha5)) { SelectCell(4, false); }
		if (Input.GetKeyDown(KeyCode.Alpha6)) { SelectCell(5, false); }
		if (Input.GetKeyDown(KeyCode.Alpha7)) { SelectCell(6, false); }
		if (Input.GetKeyDown(KeyCode.Alpha8)) { SelectCell(7, false); }
		if (Input.GetKeyDown(KeyCode.Alpha9)) { SelectCell(8, false); }
		if (Input.GetKeyDown(KeyCode.Alpha0)) { SelectCell(9, false); }
	}

	private void Start()
	{
		SelectedCell = 0;
		scroller.Delegate = this;
		scroller.ReloadData();

		// ReloadData runs first so GetNumberOfCells is valid when SelectCell range-checks index 0.
		SelectCell(SelectedCell, false);
	}
	#endregion

	#region methods
	//--------------------------------------
	// Called from the tableview prefab
	//--------------------------------------
	public void OnPressCell(int dataIndex)
	{
		SelectCell(dataIndex, false);
	}

	private void SelectCell(int newIndex, bool setInputCooldown)
	{
		// An out-of-range index returns before the cooldown is set, so pressing past the first or
		// last row costs no delay.
		if (newIndex < 0 || newIndex >= GetNumberOfCells(scroller))
		{
			return;
		}
		if (setInputCooldown) inputSelectCellTimeLeft = inputSelectCellCooldown;
		SelectedCell = newIndex;
		JumpToCell(newIndex, false);
	}
	private void JumpToCell(int dataIndex, bool instant)
	{
		// Navigation stays locked until the jump tween finishes; the callback then refreshes views
		// so CheckSelection can focus the new selected button.
		allowNavigation = false;
		float jump = instant ? 0f : jumpToCellTime;
		// Focus is cleared first so the old cell plays its deselect effect before the new cell
		// takes focus.
		UGUIUtil.SetSelectedGameObject(null);
		// Offsets of 0.5 and 0.5 centre the target cell in the viewport.
		scroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.linear, jump, true, true, true, () =>
		{
			scroller.RefreshActiveCellViews();
			allowNavigation = true;
		});
	}

	//--------------------------------------
	// EnhancedScroller Handlers
	//--------------------------------------
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// first, we get a cell from the scroller by passing a prefab.
		// if the scroller finds one it can recycle it will do so, otherwise
		// it will create a new cell.
		ExampleTableViewCell cellView = scroller.GetCellView(cellPrefab) as ExampleTableViewCell;

		cellView.SetData(this, dataIndex);
		cellView.RefreshCellView();
		return cellView;
	}

	public bool IsSelected(int dataIndex)
	{
		return SelectedCell == dataIndex;
	}

	/// <summary>
	/// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the data size</param>
	/// <returns>The number of cells</returns>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return cellAmount;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
	/// to be uniform size
	/// </summary>
	/// <param name="scroller">The scroll view requesting the data</param>
	/// <param name="dataIndex">The index of the data that the scroll view is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// 50 is the fallback height when no prefab or RectTransform exists; otherwise every row
		// uses the prefab's height, whatever dataIndex is.
		if (cellPrefab == null)
		{
			return 50f;
		}
		var rect = cellPrefab.GetComponent<RectTransform>();
		if (rect == null)
		{
			return 50f;
		}
		return rect.sizeDelta.y;
	}
	#endregion
}
