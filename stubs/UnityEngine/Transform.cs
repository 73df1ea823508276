// Stand-in for the Unity engine: Transform (hierarchy, sibling order, TRS through parents) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lPos, lScale = Vector3.one;
        Quaternion lRot = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get { return lPos; } set { lPos = value; } }
        public Quaternion localRotation { get { return lRot; } set { lRot = value.Normalized(); } }
        public Vector3 localScale { get { return lScale; } set { lScale = value; } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public Vector3 position {
            get { return parentT is null ? lPos : parentT.TransformPoint(lPos); }
            set { lPos = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get {
                Quaternion r = lRot;
                for (Transform t = parentT; !(t is null); t = t.parentT) r = t.lRot * r;
                return r;
            }
            set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value.Normalized(); }
        }

        public Vector3 lossyScale {
            get {
                Vector3 s = lScale;
                for (Transform t = parentT; !(t is null); t = t.parentT) s = Vector3.Scale(t.lScale, s);
                return s;
            }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return lRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // Relative to the object's own axes, as Unity's default Space.Self.
        public void Rotate(float xAngle, float yAngle, float zAngle) {
            localRotation = lRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        internal Vector3 TransformPoint(Vector3 p) {
            for (Transform t = this; !(t is null); t = t.parentT) p = t.lPos + t.lRot * Vector3.Scale(t.lScale, p);
            return p;
        }

        internal Vector3 InverseTransformPoint(Vector3 p) {
            if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(lRot) * (p - lPos);
            return new Vector3(Div(q.x, lScale.x), Div(q.y, lScale.y), Div(q.z, lScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, parentT)) return;
            for (Transform t = p; !(t is null); t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform can't be its own ancestor: " + name); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                lScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            GameObject g = gameObject;
            Lifecycle.SetHierarchyActive(g, g.selfActive && (p is null || p.gameObject.hierActive));
        }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// This gives 0 for any root, where Unity gives the root's index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parentT is null ? 0 : parentT.children.IndexOf(this); }

        public void SetSiblingIndex(int index) {
            // A root is left where it is, where Unity would move it among the scene's root
            // objects.
            if (parentT is null) return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // A direct child by name.
        public Transform Find(string n) {
            // Unlike Unity, a slash-separated path is not followed here: only a direct child whose
            // name equals the whole string is found.
            foreach (Transform c in children)
                if (c.name == n) return c;
            return null;
        }

        // By index, as Unity's: children moved away during the loop are not an error.
        public IEnumerator GetEnumerator() {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        internal virtual void CopyTo(Transform t) {
            t.lPos = lPos;
            t.lRot = lRot;
            t.lScale = lScale;
        }

        // AddComponent<RectTransform>() replaces the plain Transform, keeping place and children.
        internal static RectTransform MakeRect(GameObject g) {
            Transform old = g.transform;
            var rt = new RectTransform { gameObject = g };
            old.CopyTo(rt);
            rt.parentT = old.parentT;
            if (!(old.parentT is null)) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (Transform c in old.children) {
                c.parentT = rt;
                rt.children.Add(c);
            }
            g.components[g.components.IndexOf(old)] = rt;
            g.transform = rt;
            old.destroyed = true;
            return rt;
        }
    }

    // Layout values are plain data; the parent's size comes from its own rect, or the screen at the top.
    public sealed class RectTransform : Transform {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        Vector2 anchoredPosition {
            // This is taken as localPosition whatever the anchors, where Unity measures it from
            // the anchor reference point, so the two agree only when that point falls on the
            // parent's pivot, as with the default centred anchors.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        Rect rect {
            get {
                Vector2 s = sizeDelta + Vector2.Scale(ParentSize(), anchorMax - anchorMin);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        Vector2 ParentSize() {
            if (parentT is RectTransform p) {
                Rect r = p.rect;
                return new Vector2(r.width, r.height);
            }
            return new Vector2(Screen.width, Screen.height);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            Vector2 ps = ParentSize();
            if (axis == Axis.Horizontal) sizeDelta.x = size - ps.x * (anchorMax.x - anchorMin.x);
            else sizeDelta.y = size - ps.y * (anchorMax.y - anchorMin.y);
        }

        internal override void CopyTo(Transform t) {
            base.CopyTo(t);
            if (t is RectTransform r) {
                r.anchorMin = anchorMin;
                r.anchorMax = anchorMax;
                r.pivot = pivot;
                r.sizeDelta = sizeDelta;
            }
        }
    }
}
