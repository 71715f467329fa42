/*
 * Animates a star rating as a coroutine. It shows max star slots and resets them, then after half
 * a second dissolves the unearned stars. Each earned star then animates with a sound whose pitch
 * rises.
 */
using System.Collections;
using UnityEngine;

public class StarsAnim : MonoBehaviour
{
	[SerializeField]
	GameObject[] stars;

	[SerializeField]
	AudioSource audioSource;

	public IEnumerator GiveStars(int count, int max)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			// Slots at index max and above hide their parent holders.
			stars[i].transform.parent.gameObject.SetActive(i < max);
		}
		for (int i = 0; i < max; i++)
		{
			Dissolve dissolve = stars[i].GetComponent<Dissolve>();
			dissolve.Reset();
			stars[i].transform.rotation = Quaternion.identity;
		}

		WaitForSeconds wait = new WaitForSeconds(0.5f);
		yield return wait;

		for (int i = count; i < max; i++)
		{
			Dissolve dissolve = stars[i].GetComponent<Dissolve>();
			dissolve.time = 3;
			dissolve.dissolving = true;
		}

		// Capping at max keeps a count above max inside the visible slots.
		for (int i = 0; i < count && i < max; i++)
		{
			stars[i].GetComponentInParent<Animation>().Play();
			yield return wait;
			// The pitch rises 0.1 per star, so the third star (i = 2) plays at 1.2.
			audioSource.pitch = 1.0f + i * 0.1f;
			audioSource.Play();
		}
	}
}
