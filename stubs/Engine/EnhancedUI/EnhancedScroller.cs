// Stand-in for EnhancedUI.EnhancedScroller.EnhancedScroller: asks its delegate for every cell on reload (and on the Update after a delegate is set), recycles cell views per prefab, and jumps at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScroller : MonoBehaviour
	{
		public enum ScrollDirectionEnum
		{
			Vertical,
			Horizontal
		}

		public enum TweenType
		{
			linear
		}

		public ScrollDirectionEnum scrollDirection;

		/// <summary>A new delegate's data is loaded on the next Update.</summary>
		public IEnhancedScrollerDelegate Delegate
		{
			get { return scrollerDelegate; }
			set { scrollerDelegate = value; reloadData = true; }
		}

		private IEnhancedScrollerDelegate scrollerDelegate;
		private bool reloadData;

		private readonly List<EnhancedScrollerCellView> activeViews = new List<EnhancedScrollerCellView>();
		private readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
		private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
		private int requestedIndex;

		/// <summary>Recycles the current cells and asks the delegate for one view per data index.</summary>
		public void ReloadData(float scrollPositionFactor = 0f)
		{
			reloadData = false;
			foreach (EnhancedScrollerCellView view in activeViews)
			{
				view.active = false;
				view.dataIndex = -1;
				view.gameObject.SetActive(false);
				recycled.Add(view);
			}
			activeViews.Clear();
			if (Delegate == null)
				return;
			int count = Delegate.GetNumberOfCells(this);
			for (requestedIndex = 0; requestedIndex < count; requestedIndex++)
			{
				EnhancedScrollerCellView view = Delegate.GetCellView(this, requestedIndex, requestedIndex);
				Take(view);
				activeViews.Add(view);
			}
		}

		private void Update()
		{
			if (reloadData)
				ReloadData();
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView view in activeViews)
				view.RefreshCellView();
		}

		/// <summary>A recycled clone of the prefab, or a new one under this scroller.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView view = recycled.Find(v => prefabOf[v] == cellPrefab);
			if (view != null)
			{
				recycled.Remove(view);
				view.gameObject.SetActive(true);
			}
			else
			{
				view = Instantiate(cellPrefab, transform);
				prefabOf[view] = cellPrefab;
			}
			Take(view);
			return view;
		}

		private void Take(EnhancedScrollerCellView view)
		{
			view.dataIndex = requestedIndex;
			view.cellIndex = requestedIndex;
			view.active = true;
		}

		/// <summary>Jumps at once (there is no scrolling here) and calls jumpComplete.</summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, bool option1, bool option2, bool option3, Action jumpComplete)
		{
			if (jumpComplete != null) jumpComplete();
		}
	}
}
