// Stand-in for the Unity engine: Transform and RectTransform. Every GameObject's transform is a
// RectTransform; children keep sibling order; world position is the sum of anchoredPosition.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentTf;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTf; set => SetParent(value); }
		public Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount => children.Count;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		/// <summary>
		/// worldPositionStays is ignored and anchoredPosition is kept, so the world position moves
		/// with the new parent. Unity, given true, keeps the world position.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (parentTf == newParent) return;
			bool was = go.activeInHierarchy;
			if (parentTf != null) parentTf.children.Remove(this);
			parentTf = newParent;
			if (newParent != null) newParent.children.Add(this);
			else go.sceneHandle = SceneManagement.SceneManager.NewObjectHandle;
			if (was != go.activeInHierarchy) Engine.HierarchyActiveChanged(go, go.activeInHierarchy);
		}
		public int GetSiblingIndex() => parentTf == null ? 0 : parentTf.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (parentTf == null) return;
			var list = parentTf.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);

		internal Vector2 WorldOffset()
		{
			Vector2 sum = Vector2.zero;
			for (Transform t = this; t != null; t = t.parentTf) sum += ((RectTransform)t).anchoredPosition;
			return sum;
		}
		public Vector3 position => WorldOffset();
		public Vector3 InverseTransformPoint(Vector3 p) => p - (Vector3)WorldOffset();
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
		public Vector2 offsetMin;
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the point is returned unchanged.
		/// </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
	}
}
