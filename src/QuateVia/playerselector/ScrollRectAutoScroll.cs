/*
 * Moves a horizontal ScrollRect each frame toward one active child until it arrives.
 * ScrollToTarget stores the index and starts the movement in Update, and OnEndDrag picks the child
 * nearest the current position. With n active children, child i sits at normalized position
 * i/(n-1).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuateVia.playerselector {
	/// <summary>
	/// Centres a horizontal ScrollRect on one of its content's active children: the one asked
	/// for, or the nearest after a drag.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollRectAutoScroll : MonoBehaviour, IEndDragHandler {
		/// <summary>Children passed per second.</summary>
		public float speed = 8f;

		int target;

		public bool Stopped { get; private set; } = true;

		ScrollRect scrollRect { get { return GetComponent<ScrollRect>(); } }

		int ChildCount {
			get {
				int count = 0;
				foreach (Transform child in scrollRect.content) if (child.gameObject.activeSelf) count++;
				return count;
			}
		}

		public int GetCenterIndex() {
			int count = ChildCount;
			// With 5 active children at position 0.6, 0.6 × 4 = 2.4 rounds to index 2.
			return count < 2 ? 0 : Mathf.RoundToInt(Mathf.Clamp01(scrollRect.horizontalNormalizedPosition) * (count - 1));
		}

		public void ScrollToTarget(int index) {
			target = index;
			Stopped = false;
		}

		public void OnEndDrag(PointerEventData eventData) {
			ScrollToTarget(GetCenterIndex());
		}

		void Update() {
			if (Stopped) return;
			int count = ChildCount;
			float goal = count < 2 ? 0 : (float)Mathf.Clamp(target, 0, count - 1) / (count - 1);
			// Dividing by count-1 turns speed into children per second: speed 8 over 5 children
			// moves 2 normalized units per second.
			float position = Mathf.MoveTowards(scrollRect.horizontalNormalizedPosition, goal, speed * Time.deltaTime / Mathf.Max(1, count - 1));
			scrollRect.horizontalNormalizedPosition = position;
			// MoveTowards returns exactly goal once the remaining gap fits in one step, so this
			// equality ends the scroll.
			if (position == goal) {
				scrollRect.StopMovement();
				Stopped = true;
			}
		}
	}
}
