/*
 * Drives an Animator's inverse kinematics: the head looks toward one transform, and each hand
 * reaches toward the position and rotation of its own transform. If no Animator was assigned,
 * Start looks for one among the children and disables the component when it finds none.
 */
using UnityEngine;

namespace QuateVia.avatar {
	public class AnimatorLookAtTarget : MonoBehaviour
	{
		
		public Transform target;
		public Animator animator;
		public Transform leftHandIKTarget = null;
		public Transform rightHandIKTarget = null;
		public float leftHandIKWeight = 1.0f;
		public float rightHandIKWeight = 1.0f;
		public float lookAtWeight = 1.0f;
		
		void Start()
		{
			if (animator == null)
			{
				animator = GetComponentInChildren<Animator>();
				
				if (animator == null)
				{
					Debug.LogWarning("Didn't find Animator for AnimatorLookAtTarget!");
					enabled = false;
				}
			}
		}

		/// <summary>
		/// Each goal is set only while its transform is assigned. One weight per hand drives both
		/// its position and its rotation, so a weight of 0.5 blends both halfway.
		/// </summary>
		void OnAnimatorIK(int layerIndex)
		{
			if (target != null) {
				animator.SetLookAtPosition(target.position);
				animator.SetLookAtWeight(lookAtWeight);
			}

			if (leftHandIKTarget != null)
			{
				animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandIKTarget.position);
				animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandIKTarget.rotation);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandIKWeight);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandIKWeight);
			}

			if (rightHandIKTarget != null)
			{
				animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandIKTarget.position);
				animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandIKTarget.rotation);
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandIKWeight);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandIKWeight);
			}
		}
	}
}
