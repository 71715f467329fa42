/*
 * Extends AIPath movement in two ways. After the base class handles a completed path, any non-null
 * path is passed on to PathFinishedListener subscribers. A coroutine started in Start also checks
 * every 0.1 seconds whether the object's world scale has changed and scales speed to match. Each
 * run of that coroutine starts the next one.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

namespace QuateVia.avatar {
	[RequireComponent(typeof(Seeker))]
	[RequireComponent(typeof(CharacterController))]
	public class AvatarAIPath : AIPath
	{
		private static readonly YieldInstruction speedScaleUpdateDelay = new WaitForSeconds(0.1f);
		
		public delegate void PathFinishedHandle(Path path);
		
		public event PathFinishedHandle PathFinishedListener;
		
		private Coroutine speedScaleUpdaterRoutine = null;
		private Vector3 previousScale = Vector3.one;

		protected override void Start()
		{
			base.Start();
			
			if (speedScaleUpdaterRoutine == null)
			{
				StartCoroutine(UpdatePathSeekerSpeedScale());
			}
		}
		
		public override void OnPathComplete(Path _p)
		{
			base.OnPathComplete(_p);
			
			if (_p != null && PathFinishedListener != null)
			{
				PathFinishedListener(_p);
			}
		}
		
		IEnumerator UpdatePathSeekerSpeedScale()
		{
			yield return speedScaleUpdateDelay;
			
			// A squared change above 0.001 counts as a resize, so scale drift under about 0.03 is
			// ignored.
			if (Vector3.SqrMagnitude(previousScale - transform.lossyScale) > 0.001f)
			{
				// Speed follows the size in the world, parents' scale included. For example, an x
				// scale growing from 1 to 2 doubles the speed.
				speed *= transform.lossyScale.x / previousScale.x;
				previousScale = transform.lossyScale;
			}

			speedScaleUpdaterRoutine = StartCoroutine(UpdatePathSeekerSpeedScale());
		}
	}
}
