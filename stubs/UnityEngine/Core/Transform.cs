// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order and plain position/rotation/scale values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_Parent;
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = new Quaternion(0, 0, 0, 1);
        [SerializeField] private Vector3 m_LocalScale = new Vector3(1, 1, 1);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                var s = m_Parent.lossyScale;
                var p = Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
                m_LocalPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
            }
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_Parent) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_Parent != null) m_Parent.children.Remove(this); else go.scene?.roots.Remove(go);
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                SetScene(go, newParent.gameObject.scene);
            }
            else go.scene?.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = newParent == null ? new Vector3(1, 1, 1) : newParent.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (was != go.activeInHierarchy) Engine.ActivationChanged(go, !was);
        }

        private static void SetScene(GameObject go, SceneManagement.SceneData scene)
        {
            go.scene = scene;
            foreach (var child in go.transform.children) SetScene(child.gameObject, scene);
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.m_Parent)
                if (t == parent) return true;
            return false;
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.children.IndexOf(this) : gameObject.scene?.roots.IndexOf(gameObject) ?? 0;

        public void SetSiblingIndex(int index)
        {
            // Root objects keep their place in this stub, while Unity would move them among the
            // scene's root objects.
            if (m_Parent == null) return;
            var list = m_Parent.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public Vector2 anchoredPosition
        {
            // anchoredPosition is plain localPosition in this stub; Unity measures it from the
            // anchor reference point, so the two agree there only when that point lies on the
            // parent's pivot.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Mul(m_SizeDelta, m_Pivot);
            set { var max = offsetMax; m_SizeDelta = max - value; anchoredPosition = value + Mul(m_SizeDelta, m_Pivot); }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Mul(m_SizeDelta, Vector2.one - m_Pivot);
            set { var min = offsetMin; m_SizeDelta = value - min; anchoredPosition = min + Mul(m_SizeDelta, m_Pivot); }
        }

        public Rect rect
        {
            get
            {
                var parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
                var size = Mul(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
