using UnityEngine;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;
using FENRIREX;

public class ExampleTableViewCell : EnhancedScrollerCellView, ISelectHandler, IDeselectHandler
{
	// note that this cell layout is used for two sets of cells.
	// one set has a "odd" gameobject, the other has a "even" gameobject.
	// this allows you to make alternating "rows" in a table with 
	// different styles for each set of cells.
	// without this, some extremely complex logic would be required in the 
	// cell controller below.

	// these are setup in the inspector:
	[SerializeField]
	private TSEffectsGroup effectSelectDeselect;
	[SerializeField]
	private GameObject even;
	[SerializeField]
	private GameObject odd;
	[SerializeField]
	private UnityEngine.UI.Button button;

	// this allows us to call directly into the controller without 
	// having to cast it or do a SendMessage
	private ExampleTableViewHandler owner;

	//--------------------------------------
	// IEnhancedScrollerCell Implementation
	//--------------------------------------

	public virtual void OnSelect(BaseEventData eventData)
	{
		// this will play back tween
		if (effectSelectDeselect != null)
		{
			// The tweens are reset before playing forward so a cell reselected mid-tween starts
			// from its rest state.
			effectSelectDeselect.ResetTweensManual();
			effectSelectDeselect.Play(true);
		}
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		// this will play back tween
		if (effectSelectDeselect != null)
		{
			effectSelectDeselect.Play(false);
		}
	}

	public override void RefreshCellView()
	{
		CheckSelection();
		Refresh();
	}

	/// <summary>
	/// The second argument is ignored; the cell reads its index from the scroller's dataIndex.
	/// </summary>
	public void SetData(ExampleTableViewHandler owner, int cachedData)
	{
		this.owner = owner;
		Refresh();
	}

	public virtual void Refresh()
	{
		if(even != null && odd != null)
        {
			// Rows alternate by dataIndex, so data row 0 gets the even style, row 1 the odd one.
			// Both objects must be assigned or the style is left as it is.
			bool isEven = dataIndex % 2 == 0;
			even.SetActive(isEven);
			odd.SetActive(!isEven);
		}
	}

	protected virtual void CheckSelection()
    {
		if(owner != null && button != null)
        {
			// Only the cell for the selected index takes UI focus, so after a refresh the focused
			// button follows SelectedCell and not whichever recycled view got focus last.
			if (owner.IsSelected(dataIndex))
			{
				UGUIUtil.SetSelectedGameObject(button.gameObject);
			}
		}
    }

	/// <summary>
	/// Owner is set only by SetData, so this must not be pressed before GetCellView has bound the
	/// cell.
	/// </summary>
	public virtual void OnPressCell()
	{
		owner.OnPressCell(dataIndex);
	}
}
