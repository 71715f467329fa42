/*
 * Drives the animator's IK on each pass: the head looks at the target, and the left hand is pinned
 * to the position and rotation of a scene object found by name at start.
 */
using UnityEngine;

namespace QuateVia.ingame.flashlight
{
	public class AnimatorLookAtTarget : MonoBehaviour
	{

		public Transform target;
		public Animator animator;

		private Transform flashlightIKPosition;

		public AnimatorLookAtTarget ()
		{
		}

		// Use this for initialization
		void Start ()
		{
				flashlightIKPosition = GameObject.Find ("FlashlightIKPosition").transform;
		}

		void OnAnimatorIK(int layerIndex)
		{
			animator.SetLookAtPosition(target.position);
			animator.SetLookAtWeight (1.0f);

			animator.SetIKPosition(AvatarIKGoal.LeftHand, flashlightIKPosition.position);
			animator.SetIKRotation (AvatarIKGoal.LeftHand, flashlightIKPosition.rotation);
			
			// Weights of 1 make the hand match the IK goal fully instead of blending with the
			// animation.
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1.0f);
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1.0f);
		}
	}
}
