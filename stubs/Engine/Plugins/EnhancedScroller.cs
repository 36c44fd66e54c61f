// Stand-in for the EnhancedScroller plug-in (EnhancedUI.EnhancedScroller): a vertical list that asks
// its delegate for the cell count, sizes and views, shows the views of the cells inside its own
// height, keeps views that leave the list for reuse by cellIdentifier under the "Container" child it
// makes, and calls its two callbacks. The host's Scroll moves it as a finger drag would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        internal int FData_Index = -1;

        public virtual void RefreshCellView() { }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate }

        public IEnhancedScrollerDelegate Delegate { get; set; }
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public ScrollerScrolledDelegate scrollerScrolled;

        RectTransform FContainer;
        readonly List<EnhancedScrollerCellView> FActive = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> FRecycled = new List<EnhancedScrollerCellView>();
        readonly Dictionary<EnhancedScrollerCellView, string> FPrefab_Ids = new Dictionary<EnhancedScrollerCellView, string>();
        readonly List<float> FOffsets = new List<float>();
        float FPosition;

        RectTransform Container
        {
            get
            {
                if (FContainer == null)
                {
                    GameObject go = new GameObject("Container", true, false);
                    FContainer = (RectTransform)go.transform;
                    FContainer.Attach(transform);
                    FContainer.anchorMin = Vector2.zero;
                    FContainer.anchorMax = Vector2.one;
                    FContainer.sizeDelta = Vector2.zero;
                }
                return FContainer;
            }
        }

        float Viewport { get { return ((RectTransform)transform).WorldRect.height; } }

        float Total { get { return FOffsets.Count == 0 ? 0 : FOffsets[FOffsets.Count - 1]; } }

        /// <summary>Asks the delegate again for every cell and shows those at the given fraction of the list (0 the top).</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (EnhancedScrollerCellView v in FActive.ToArray()) Recycle(v);
            FOffsets.Clear();
            float offset = 0;
            int n = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < n; i++) { offset += Delegate.GetCellViewSize(this, i); FOffsets.Add(offset); }
            Scroll_To(Math.Max(0f, Total - Viewport) * scrollPositionFactor);
        }

        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true, TweenType tweenType = TweenType.immediate)
        {
            Scroll_To(dataIndex <= 0 || dataIndex > FOffsets.Count ? 0f : FOffsets[dataIndex - 1]);
        }

        /// <summary>A finger drag to the fraction of the list (0 the top, 1 the bottom).</summary>
        internal void Drag_To(float fraction) { Scroll_To(Math.Max(0f, Total - Viewport) * fraction); }

        void Scroll_To(float position)
        {
            FPosition = Math.Max(0f, Math.Min(position, Total - Viewport));
            for (int i = 0; i < FOffsets.Count; i++)
            {
                float top = i == 0 ? 0 : FOffsets[i - 1];
                bool visible = FOffsets[i] > FPosition && top < FPosition + Viewport;
                EnhancedScrollerCellView shown = FActive.Find(v => v.FData_Index == i);
                if (!visible && shown != null) Recycle(shown);
                if (visible && shown == null)
                {
                    EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                    view.FData_Index = i;
                    view.transform.SetAsLastSibling();
                    view.gameObject.SetActive(true);
                    FActive.Add(view);
                    if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
                }
            }
            // Each shown cell spans the list's width, at its place below the top as scrolled.
            foreach (EnhancedScrollerCellView v in FActive)
            {
                RectTransform r = (RectTransform)v.transform;
                float top = v.FData_Index == 0 ? 0 : FOffsets[v.FData_Index - 1], size = FOffsets[v.FData_Index] - top;
                r.anchorMin = new Vector2(0, 1);
                r.anchorMax = Vector2.one;
                r.sizeDelta = new Vector2(0, size);
                r.anchoredPosition = new Vector2(0, FPosition - top - size / 2);
            }
            if (scrollerScrolled != null) scrollerScrolled(this, new Vector2(0, Total <= Viewport ? 0 : FPosition / (Total - Viewport)), FPosition);
        }

        void Recycle(EnhancedScrollerCellView view)
        {
            FActive.Remove(view);
            view.FData_Index = -1;
            view.gameObject.SetActive(false);
            FRecycled.Add(view);
            if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
        }

        /// <summary>A kept view with the prefab's cellIdentifier, else a new copy of the prefab under the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            string id = cellPrefab.cellIdentifier;
            if (id == null) FPrefab_Ids.TryGetValue(cellPrefab, out id);
            EnhancedScrollerCellView view = id == null ? null : FRecycled.Find(v => v.cellIdentifier == id);
            if (view != null) { FRecycled.Remove(view); return view; }
            view = Instantiate(cellPrefab);
            view.transform.Attach(Container);
            FPrefab_Ids[cellPrefab] = view.cellIdentifier;
            return view;
        }

        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView v in FActive.ToArray()) v.RefreshCellView();
        }
    }
}
