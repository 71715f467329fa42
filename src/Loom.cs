using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work queued from any thread on the main thread, in the next frame. The game makes the
/// Loom when it starts.
/// </summary>
public class Loom : MonoBehaviour
{
	static readonly List<Action> queued = new List<Action>();
	static Loom instance;

	public static void Initialize()
	{
		if (instance) return;
		instance = new GameObject("Loom").AddComponent<Loom>();
		DontDestroyOnLoad(instance.gameObject);
	}

	public static void QueueOnMainThread(Action action)
	{
		lock (queued) queued.Add(action);
	}

	void Update()
	{
		List<Action> now;
		lock (queued)
		{
			now = new List<Action>(queued);
			queued.Clear();
		}
		foreach (Action action in now) action();
	}
}
