/*
 * Each time it is enabled, plays one randomly chosen attached sound at a random pitch, bursts both
 * particle systems at full capacity, then schedules its own return to the pool.
 */
using UnityEngine;

public class FireworkExplosion : MonoBehaviour
{
	public ParticleSystem explosion;
	public ParticleSystem trailExplosion;
	private AudioSource[] audioSources;

	private void Awake()
	{
		audioSources = GetComponents<AudioSource>();
	}

	private void OnEnable()
	{
		AudioSource source = audioSources[Random.Range(0, audioSources.Length)];
		source.pitch = Random.Range(0.8f, 1.2f);
		source.Play();
		explosion.Emit(explosion.main.maxParticles);
		trailExplosion.Emit(trailExplosion.main.maxParticles);
		// Recycling waits for the trail's constant start lifetime plus half a second, so the trail
		// particles can finish first.
		EventScheduler.Instance.ScheduleEvent(() => ObjectPool.Recycle(gameObject), trailExplosion.main.startLifetime.constant + 0.5f);
	}
}
