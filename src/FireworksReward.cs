/*
 * Runs a fireworks reward module. It spawns one pooled firework per second, fifty times, while the
 * active player avatar, if found, dances. After three more seconds it exits to the next module.
 */
using System.Collections;
using Prime31.GoKitLite;
using TMPro;
using UnityEngine;

public class FireworksReward : GameModule
{
	public GameObject fireworkPrefab;
	public Transform fireworkParent;
	public TMP_Text text;

	private void Start()
	{
		StartCoroutine(FireworksRoutine());

		GameObject playerAvatar = QuateVia.avatar.PlayerAvatar.FindActivePlayerAvatar();
		if (playerAvatar != null)
		{
			Animator animator = playerAvatar.GetComponentInChildren<Animator>();
			animator.SetBool("Dance", true);
		}
	}

	private IEnumerator FireworksRoutine()
	{
		WaitForSeconds wait = new WaitForSeconds(1);
		for (int i = 0; i < 50; i++)
		{
			ObjectPool.Spawn(fireworkPrefab, fireworkParent, Vector3.zero);
			yield return wait;
		}
		yield return new WaitForSeconds(3);
		ExitModule();
	}

	/// <summary>
	/// Stops all tweens and this object's coroutines before starting the next module, so no further
	/// fireworks spawn after the hand-over.
	/// </summary>
	public override bool ExitModule()
	{
		if (GoKitLite.HasInstance)
		{
			GoKitLite.instance.stopAllTweens(false);
		}

		StopAllCoroutines();
		QuateVia.ingame.GameHandler.Instance.StartNextModule();
		return true;
	}
}
