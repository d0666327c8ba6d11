// Stands in for UnityEngine's Transform, RectTransform and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale in a parent/child tree; enumerates its direct children.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Unity's localRotation is a public property; here it is an internal field, reached from
        /// outside only through localEulerAngles or rotation.
        /// </summary>
        internal Quaternion localRotation = Quaternion.identity;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTf == null ? localPosition : parentTf.TransformPoint(localPosition + AnchorShift); }
            set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value) - AnchorShift; }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// This is read-only here, while Unity's parent also has a setter that works like
        /// SetParent.
        /// </summary>
        public Transform parent => parentTf;

        public int childCount => children.Count;

        /// <summary>
        /// Unity exposes lossyScale publicly; here it is internal.
        /// </summary>
        internal Vector3 lossyScale => parentTf == null ? localScale : Mul(parentTf.lossyScale, localScale);

        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name, or a path of names ("a/b").</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(parent);
            position = pos;
            rotation = rot;
            localScale = parent == null ? scale : Div(scale, parent.lossyScale);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 0)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 n = axis.normalized;
            double h = angle * Math.PI / 360;
            float s = (float)Math.Sin(h);
            var q = new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>Moves under parent keeping the local values.</summary>
        internal void Attach(Transform parent)
        {
            parentTf?.children.Remove(this);
            parentTf = parent;
            parent?.children.Add(this);
        }

        /// <summary>How far the anchor places this object from its parent's centre; none but for a RectTransform.</summary>
        internal virtual Vector3 AnchorShift => Vector3.zero;

        internal virtual Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = localPosition + localRotation * Mul(localScale, v);
            return parentTf == null ? p : parentTf.TransformPoint(p);
        }

        internal virtual Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = parentTf == null ? w : parentTf.InverseTransformPoint(w);
            return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    /// <summary>
    /// A UI object's transform: positions are screen pixels, a world position is the sum of anchored positions up the chain,
    /// each taken from the object's anchor point within its parent's rect (sizeDelta, pivot at the centre).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>
        /// offsetMax and offsetMin are stored alone here and do not change or follow anchors,
        /// sizeDelta or anchoredPosition, unlike Unity, where all of these are derived from each
        /// other.
        /// </summary>
        public Vector2 offsetMax { get; set; }

        public Vector2 offsetMin { get; set; }

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The pivot is fixed at the centre, and the parent's rect is only its sizeDelta. For
        /// example, with both anchors at (0,0) and a parent sizeDelta of (200,100), the shift is
        /// (-1·200, -1·100)·0.5 = (-100,-50).
        /// </summary>
        internal override Vector3 AnchorShift => parentTf is RectTransform p
            ? Mul((Vector3)anchorMin + anchorMax - Vector3.one, p.sizeDelta) * 0.5f : Vector3.zero;

        internal override Vector3 TransformPoint(Vector3 v)
        {
            // Rotation and scale are ignored, unlike Unity, where a RectTransform applies both.
            Vector3 p = localPosition + AnchorShift + v;
            return parentTf == null ? p : parentTf.TransformPoint(p);
        }

        internal override Vector3 InverseTransformPoint(Vector3 w) =>
            (parentTf == null ? w : parentTf.InverseTransformPoint(w)) - localPosition - AnchorShift;

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                offsetMax = r.offsetMax;
                offsetMin = r.offsetMin;
                anchorMax = r.anchorMax;
                anchorMin = r.anchorMin;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>UI positions are screen pixels: the point relative to the rect's world position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true; Unity uses the camera for
            // non-overlay canvases, returns false when the point misses the rect's plane, and
            // measures from the pivot in the rect's local space.
            localPoint = (Vector3)screenPoint - rect.position;
            return true;
        }
    }
}
