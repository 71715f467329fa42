using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tells its listeners when the screen's size has changed.
/// </summary>
public class ResolutionChange : MonoBehaviour
{
	static ResolutionChange instance;

	readonly List<Action> listeners = new List<Action>();
	int width, height;

	public static ResolutionChange Instance
	{
		get
		{
			if (!instance)
			{
				instance = new GameObject("ResolutionChange").AddComponent<ResolutionChange>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		width = Screen.width;
		height = Screen.height;
	}

	/// <summary>Adds the listener; with once, only if it is not there yet.</summary>
	public void AttachListener(Action listener, bool once)
	{
		if (!once || !listeners.Contains(listener)) listeners.Add(listener);
	}

	public static void DetachListener(Action listener)
	{
		if (instance) instance.listeners.Remove(listener);
	}

	void Update()
	{
		if (Screen.width == width && Screen.height == height) return;
		width = Screen.width;
		height = Screen.height;
		foreach (Action listener in listeners.ToList()) listener();
	}
}
