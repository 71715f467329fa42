using UnityEngine;
using UnityEngine.UI;

/// <summary>Layout helpers.</summary>
public static class LayoutExtensions
{
	/// <summary>Pads both ends of the row by half of what its parent's width leaves beside one
	/// element, so that the first and the last element can be scrolled to the middle.</summary>
	public static void SetAutoPadding(this HorizontalLayoutGroup group, float elementWidth)
	{
		RectTransform parent = group.transform.parent as RectTransform;
		float viewWidth = parent != null ? parent.rect.width : Screen.width;
		int padding = Mathf.Max(0, Mathf.RoundToInt((viewWidth - elementWidth) / 2));
		group.padding = new RectOffset(padding, padding, group.padding.top, group.padding.bottom);
	}
}
