// Stand-in for Unity's Transform, RectTransform and RectTransformUtility: the object tree, sibling
// order, positions without rotation, and UI rectangles laid out from anchors and offsets on a
// 1080x1920 screen-space canvas (world units are screen pixels).
using System;
using System.Collections.Generic;
using Engine;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the object tree in FParent and FChildren, moving root objects out and in through
    /// Host.Leave and Host.Join. A plain Transform stores its offset from the parent, while a
    /// RectTransform works out its position from the parent's rectangle each time it is read.
    /// </summary>
    public class Transform : Component
    {
        internal Transform FParent;
        internal readonly List<Transform> FChildren = new List<Transform>();
        internal Vector3 FLocal_Position;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return FParent; } }

        internal Transform root { get { return FParent == null ? this : FParent.root; } }

        public int childCount { get { return FChildren.Count; } }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Attach(p);
            position = world;
        }

        internal void Attach(Transform p)
        {
            bool was_active = gameObject.activeInHierarchy;
            if (FParent != null) FParent.FChildren.Remove(this);
            else Host.Leave(gameObject);
            FParent = p;
            if (p != null) p.FChildren.Add(this);
            else Host.Join(gameObject);
            if (!was_active && gameObject.activeInHierarchy) Host.Wake(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (FParent == null) { Host.Leave(gameObject); Host.Join(gameObject); return; }
            FParent.FChildren.Remove(this);
            FParent.FChildren.Add(this);
        }

        public Transform FindChild(string n)
        {
            foreach (Transform c in FChildren) if (c.name == n) return c;
            return null;
        }

        public virtual Vector3 position
        {
            // Parent scale and rotation are not applied, unlike Unity: a child's world position is
            // its parent's plus its local offset.
            get { return FParent == null ? FLocal_Position : FParent.position + FLocal_Position; }
            set { FLocal_Position = FParent == null ? value : value - FParent.position; }
        }

        public Vector3 localPosition
        {
            get { return FParent == null ? position : position - FParent.position; }
            set { position = FParent == null ? value : FParent.position + value; }
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            Transform s = (Transform)source;
            FLocal_Position = s.FLocal_Position;
            localScale = s.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// The pivot is fixed at the centre, unlike Unity, where it can be set.
        /// </summary>
        static readonly Vector2 Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, Pivot);
            }
        }

        /// <summary>The rectangle in world (screen) units; a root RectTransform is the canvas, the whole screen.</summary>
        internal Rect WorldRect
        {
            get
            {
                RectTransform p = FParent as RectTransform;
                if (p == null) return new Rect(0, 0, Screen.width, Screen.height);
                Rect pr = p.WorldRect;
                Vector2 min = new Vector2(pr.x + pr.width * anchorMin.x, pr.y + pr.height * anchorMin.y) + offsetMin;
                Vector2 max = new Vector2(pr.x + pr.width * anchorMax.x, pr.y + pr.height * anchorMax.y) + offsetMax;
                return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            }
        }

        public override Vector3 position
        {
            get { Rect r = WorldRect; return new Vector3(r.x + r.width * Pivot.x, r.y + r.height * Pivot.y, FLocal_Position.z); }
            set
            {
                Vector3 shift = value - position;
                anchoredPosition += new Vector2(shift.x, shift.y);
                FLocal_Position.z = value.z;
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = WorldRect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            RectTransform s = (RectTransform)source;
            anchorMin = s.anchorMin; anchorMax = s.anchorMax; anchoredPosition = s.anchoredPosition; sizeDelta = s.sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The canvas is laid out in screen pixels, so a world point is its own screen point.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}
