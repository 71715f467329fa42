using UnityEngine;

/// <summary>Transform helpers.</summary>
public static class TransformExtensions
{
	/// <summary>The first descendant of the given name, searched depth first, or null.</summary>
	public static Transform FindTransformInChildren(this Transform transform, string name)
	{
		foreach (Transform child in transform)
		{
			if (child.name == name) return child;
			Transform found = child.FindTransformInChildren(name);
			if (found != null) return found;
		}
		return null;
	}
}
