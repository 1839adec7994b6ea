// Stand-in for the Unity engine: Transform and RectTransform (world position = parent's position + local; no layout engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform par;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 position
        {
            get => par is null ? lp : par.position + lp;
            set => lp = par is null ? value : value - par.position;
        }
        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : par.rotation.Inverse * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 lossyScale => par is null ? ls : Mul(par.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Transform parent { get => par; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, par)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (p is not null) { var s = p.lossyScale; ls = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z); }
                else ls = ws;
            }
            if (was != gameObject.activeInHierarchy) Runtime.Changed(gameObject, !was);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// anchoredPosition is the local position itself in this stub. Unity measures it from the
        /// anchor reference point, so anchors never move a rect here.
        /// </summary>
        public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
        // Setting one offset moves that edge and keeps the other.
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * pivot;
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * (Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * (Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += d * pivot; }
        }
        /// <summary>
        /// rect comes only from pivot and sizeDelta here. In Unity, a rect with spread anchors also
        /// takes its size from its parent, which this stub ignores.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
