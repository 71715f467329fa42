using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of prefabs. Spawn places a recycled instance (or a new one) before it
/// activates it, so its OnEnable sees its place; Recycle deactivates it for the next Spawn.
/// Instances destroyed with their scene are skipped.
/// </summary>
public static class ObjectPool
{
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	static readonly Dictionary<GameObject, Stack<GameObject>> recycled = new Dictionary<GameObject, Stack<GameObject>>();
	static GameObject holder;

	public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPos)
	{
		GameObject obj = null;
		if (recycled.TryGetValue(prefab, out Stack<GameObject> free))
		{
			while (!obj && free.Count > 0) obj = free.Pop();
		}
		if (!obj)
		{
			// Made under an inactive holder, so that it wakes only once it is in place.
			if (!holder)
			{
				holder = new GameObject("ObjectPool");
				holder.SetActive(false);
				Object.DontDestroyOnLoad(holder);
			}
			obj = Object.Instantiate(prefab, holder.transform);
			obj.SetActive(false);
			prefabOf[obj] = prefab;
		}
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = localPos;
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle(GameObject obj)
	{
		if (!obj) return;
		obj.SetActive(false);
		if (!prefabOf.TryGetValue(obj, out GameObject prefab)) return;
		if (!recycled.TryGetValue(prefab, out Stack<GameObject> free)) recycled[prefab] = free = new Stack<GameObject>();
		if (!free.Contains(obj)) free.Push(obj);
	}
}
