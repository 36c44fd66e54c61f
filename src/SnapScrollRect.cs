/*
 * Snaps a ScrollRect to evenly spaced stops, one per child of its content, after a drag or on
 * request. OnEndDrag picks the next stop in the drag direction, and ScrollTo_Next and ScrollTo_Prv
 * step by one index. All three tween ScrollValue with DOTween and raise OnItemCentered with the
 * current Index on every tween step. OnBeginDrag kills an active tween so the drag takes over.
 * Old_ScrollValue holds the last target, shared by these methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(ScrollRect))]
public class SnapScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    ScrollRect scrollRect;
    Tweener tweener;
    float Old_ScrollValue = 0;  
    public float time = 1f;
    public Ease ease = Ease.OutExpo;
    public event Action<int> OnItemCentered = (int a) => { };

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        // Inertia is off so the content stops where the drag ends, and OnEndDrag snaps from that
        // position.
        scrollRect.inertia = false;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public int Max_Index
    {
        get
        {
            return scrollRect.content.childCount;
        }
    }

    public int Index
    {
        get
        {
            float gap = 1;
            int n = scrollRect.content.childCount;
            // With two or fewer children gap stays 1, so the only stops are 0 and 1.
            if (n > 2) gap = 1f / (n - 1);
            // Rounds to the nearest stop: with 5 children gap is 0.25, and 0.6 gives ceil((0.6 -
            // 0.125) / 0.25) = ceil(1.9) = 2.
            return Mathf.CeilToInt((ScrollValue - gap * .5f) / gap);
        }
        set
        {
            float gap = 1;
            int n = scrollRect.content.childCount;
            if (n > 2) gap = 1f / (n - 1);
            ScrollValue = Mathf.Clamp01(value * gap);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (tweener != null && tweener.IsActive())
            tweener.Kill();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int n = scrollRect.content.childCount;
        float gap = 1;
        if (n > 2) gap = 1f / (n - 1);
        float Target_Value;
        // Direction is measured against the last snapped target: with gap 0.25 and Old_ScrollValue
        // 0.5, a value of 0.55 goes up to ceil(2.2) * 0.25 = 0.75, and 0.45 goes down to
        // (ceil(1.8) - 1) * 0.25 = 0.25.
        if (ScrollValue > Old_ScrollValue)
        {
            Target_Value = Mathf.Clamp01( Mathf.CeilToInt(ScrollValue / gap) *gap );
        }
        else
        {
            Target_Value = Mathf.Clamp01( (Mathf.CeilToInt(ScrollValue / gap)-1) * gap );
        }

        tweener = DOTween.To(() => ScrollValue, v => { ScrollValue = v; OnItemCentered(Index); }, Target_Value, time).SetEase(ease);
        OnItemCentered(Index);
        // Stores the target rather than the current position, so the next drag is compared with
        // the stop being snapped to.
        Old_ScrollValue = Target_Value;
    }

    float ScrollValue
    {
        get { return scrollRect.horizontal ? scrollRect.horizontalNormalizedPosition : scrollRect.verticalNormalizedPosition; }
        set
        {
            if (scrollRect.horizontal)
                scrollRect.horizontalNormalizedPosition = value;
            else
                scrollRect.verticalNormalizedPosition = value;
        }
    }

    public void ScrollTo_Next()
    {
        int n = scrollRect.content.childCount;
        float gap = 1;
        if (n > 2) gap = 1f / (n - 1);
        // Clamp01 keeps the last item at 1 instead of stepping past the end.
        float Target_Value = Mathf.Clamp01((Index + 1) * gap);

        tweener = DOTween.To(() => ScrollValue, v => { ScrollValue = v; OnItemCentered(Index); }, Target_Value, time).SetEase(ease);
        Old_ScrollValue = Target_Value;
    }

    public void ScrollTo_Prv()
    {
        int n = scrollRect.content.childCount;
        float gap = 1;
        if (n > 2) gap = 1f / (n - 1);
        float Target_Value = Mathf.Clamp01((Index - 1) * gap);

        tweener = DOTween.To(() => ScrollValue, v => { ScrollValue = v; OnItemCentered(Index); }, Target_Value, time).SetEase(ease);
        Old_ScrollValue = Target_Value;
    }
}
