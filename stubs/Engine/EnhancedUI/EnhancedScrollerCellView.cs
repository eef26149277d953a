// Stand-in for EnhancedUI.EnhancedScroller.EnhancedScrollerCellView: a cell that the scroller fills and refreshes.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public int dataIndex;
		public int cellIndex;
		public bool active;

		public virtual void RefreshCellView() { }
	}
}
