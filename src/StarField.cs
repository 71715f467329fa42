/*
 * Starts the assigned particle system playing when the scene begins.
 */
using UnityEngine;

public class StarField : MonoBehaviour
{
	public ParticleSystem _particleSystem;

	private void Start()
	{
		_particleSystem.Play();
	}

	private void Update()
	{
	}
}
