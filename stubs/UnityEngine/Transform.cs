// Plain stand-in for the Unity engine (UnityEngine.Transform and RectTransform), written for this project's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 localEulerAngles {
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// World scale here is the plain product of the local scales up the chain, ignoring
		/// rotation. Unity's lossyScale reads it from the world matrix, so the two differ under
		/// rotation with non-uniform scale: a child rotated 90° about z under a parent scaled (2,
		/// 1, 1) gets (2, 1, 1) here but about (1, 2, 1) in Unity.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, parentT)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Lifecycle.ChangeHierarchy(this, () => {
				if (parentT != null) parentT.children.Remove(this);
				parentT = parent;
				if (parent != null) parent.children.Add(this);
				if (!worldPositionStays) return;
				position = wp;
				rotation = wr;
				Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			});
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 TransformPoint(Vector3 p) {
			for (var t = this; t != null; t = t.parentT)
				p = t.lr * Vector3.Scale(p, t.ls) + t.lp;
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Transform Find(string n) {
			var t = this;
			foreach (var part in n.Split('/')) {
				Transform next = null;
				foreach (var c in t.children)
					if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public bool IsChildOf(Transform parent) {
			if ((object)parent == null) throw new ArgumentNullException("parent");
			for (var t = this; t != null; t = t.parentT)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>
		/// Not Unity API: copies the local pose and scale, and a RectTransform's layout fields,
		/// when a Transform is cloned or swapped.
		/// </summary>
		internal virtual void CopyLocal(Transform from) {
			lp = from.lp;
			lr = from.lr;
			ls = from.ls;
		}

		// Swaps this Transform for a RectTransform at the same place in the hierarchy.
		internal void ReplaceWith(Transform n) {
			n.CopyLocal(this);
			n.parentT = parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = n;
			n.children = children;
			foreach (var c in children) c.parentT = n;
			n.go = go;
			go.components[go.components.IndexOf(this)] = n;
			go.tr = n;
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Rect rect {
			get {
				Vector2 size = sizeDelta;
				if (parentT is RectTransform p) {
					Rect pr = p.rect;
					size += Vector2.Scale(anchorMax - anchorMin, new Vector2(pr.width, pr.height));
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		// The point in the parent's rect that anchoredPosition is measured from.
		Vector2 AnchorPoint() {
			var p = parentT as RectTransform;
			if (p == null) return Vector2.zero;
			Rect r = p.rect;
			return new Vector2(r.x + r.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
				r.y + r.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
		}

		public Vector2 anchoredPosition {
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y) - AnchorPoint(); }
			set { Vector2 a = value + AnchorPoint(); localPosition = new Vector3(a.x, a.y, localPosition.z); }
		}

		internal override void CopyLocal(Transform from) {
			base.CopyLocal(from);
			if (from is RectTransform r) {
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				pivot = r.pivot;
				sizeDelta = r.sizeDelta;
			}
		}
	}
}
