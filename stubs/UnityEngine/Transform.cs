// Stand-in for Unity's engine (not on this machine): Transform and RectTransform as plain stored
// positions and sizes, with no rotation and no layout engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Player.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Player.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = world;
                localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }
            Player.Awaken(gameObject);
        }

        /// <summary>
        /// The parent's position plus the local position scaled by the parent's lossyScale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(localPosition, parent.lossyScale);
            set => localPosition = parent == null ? value : Divide(value - parent.position, parent.lossyScale);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A direct child by name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            // Unity's Transform.Find also follows a path such as a/b down to deeper children; this
            // stub compares the whole string only with each direct child's name.
            foreach (Transform child in children)
            {
                if (child.name == name) return child;
            }
            return null;
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(point, lossyScale);

        public Vector3 InverseTransformPoint(Vector3 point) => Divide(point - position, lossyScale);

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }
    }

    /// <summary>
    /// Pivot and anchors are centred: the local position is anchoredPosition3D and rect is sizeDelta.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta / 2;
            set => SetOffsets(value, offsetMax);
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta / 2;
            set => SetOffsets(offsetMin, value);
        }

        void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = (min + max) / 2;
        }
    }
}
