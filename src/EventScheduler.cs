using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions after a delay in game time; an action whose target object was destroyed in the
/// meantime is dropped. Made when first asked for, and kept across scenes.
/// </summary>
public class EventScheduler : MonoBehaviour
{
	static EventScheduler instance;

	readonly List<KeyValuePair<float, Action>> events = new List<KeyValuePair<float, Action>>();

	public static EventScheduler Instance
	{
		get
		{
			if (!instance)
			{
				instance = new GameObject("EventScheduler").AddComponent<EventScheduler>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public void ScheduleEvent(Action action, float seconds)
	{
		events.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
	}

	void Update()
	{
		foreach (KeyValuePair<float, Action> e in events.ToArray())
		{
			if (e.Key > Time.time) continue;
			events.Remove(e);
			if (e.Value.Target is UnityEngine.Object target && !target) continue;
			e.Value();
		}
	}
}
