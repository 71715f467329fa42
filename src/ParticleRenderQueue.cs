/*
 * On wake, applies the inspector render queue to the particle renderer's material.
 */
using UnityEngine;

public class ParticleRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;

	private void Awake()
	{
		GetComponent<ParticleSystem>().GetComponent<Renderer>().material.renderQueue = renderQueue;
	}
}
