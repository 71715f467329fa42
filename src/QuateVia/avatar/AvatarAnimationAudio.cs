/*
 * Plays footstep sounds when FootStepBegin is called. If the object also carries a PlayerAvatar,
 * Start copies the clips and settings onto a new instance of this component on the avatar's model
 * instance, then destroys itself. Normal steps rotate through the clip array and are skipped while
 * the previous step is still playing. When the map is in giant mode, the giant step clip plays
 * instead.
 */
using UnityEngine;
using QuateVia.sound;
using QuateVia.levelselector.map;

namespace QuateVia.avatar {
	public class AvatarAnimationAudio : MonoBehaviour
	{
		public AudioClip[] footStepAudio;
		public AudioClip giantStepAudio;
		public bool playFootSteps = true;
		[Range(0.0f, 1.0f)]
		public float footStepVolume = 1.0f;
		
		private int footStepIndex = 0;
		private MapScreen map;
#pragma warning disable 0414
		private PlayingSound lastPlayedSound;
#pragma warning restore 0414
		private Animator avatarAnimator;
		
		private static int AVATAR_ANIMATION_SPEED_FLOAT_ID = Animator.StringToHash("Speed");
		
		void Start()
		{
			PlayerAvatar avatar = GetComponent<PlayerAvatar>();
			
			if (avatar != null)
			{
				AvatarAnimationAudio newScript = avatar.ModelInstance.AddComponent<AvatarAnimationAudio>();
				newScript.footStepAudio = new AudioClip[footStepAudio.Length];

				for (int i = 0; i < footStepAudio.Length; i++)
				{
					newScript.footStepAudio[i] = footStepAudio[i];
				}
				
				newScript.giantStepAudio = giantStepAudio;
				
				newScript.playFootSteps = playFootSteps;
				newScript.footStepVolume = footStepVolume;
				
				Destroy(this);
			}
			
			avatarAnimator = GetComponentInChildren<Animator>();
			this.map = (MapScreen)FindObjectOfType(typeof(MapScreen));
		}

		public virtual void FootStep(int stepId)
		{
		}

		public virtual void FootStepEnd(int stepId)
		{
		}

		public virtual void FootStepBegin(int stepId)
		{
			if (playFootSteps && footStepAudio != null && footStepAudio.Length > 0)
			{
				if (this.map == null || !this.map.GiantMode)
				{
					if (lastPlayedSound == null || !lastPlayedSound.isPlaying)
					{
						float volume = footStepVolume;

						if (avatarAnimator != null)
						{
							// Steps are quieter at low animation speed: a Speed of 0.2 clamps to
							// 0.4, so with a footStepVolume of 0.5 the step plays at 0.2.
							volume = Mathf.Clamp(avatarAnimator.GetFloat(AVATAR_ANIMATION_SPEED_FLOAT_ID), 0.4f, 1.0f) * footStepVolume;
						}

						lastPlayedSound = SoundEngine.Instance.Play(footStepAudio[footStepIndex], volume);
						// Wraps the index around, so with three clips the order is 0, 1, 2, 0.
						footStepIndex = (footStepIndex + 1) % footStepAudio.Length;
					}
				}
				else
				{
					lastPlayedSound = SoundEngine.Instance.Play(giantStepAudio);
				}
			}
		}
	}
}
