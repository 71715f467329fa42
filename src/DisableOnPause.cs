/*
 * Deactivates its GameObject on pause by subscribing to the pause event at start and unsubscribing
 * on destroy while the game hasn't exited.
 */
using UnityEngine;
using QuateVia;
using static QuateVia.Ekapeli;

public class DisableOnPause : MonoBehaviour {

	// Use this for initialization
	void Start () {
		EkapeliInstance.PauseEvent += new Game.PauseDelegate (PauseListener);
	}

	void OnDestroy() {
		if (!Game.Exited) {
				EkapeliInstance.PauseEvent -= new Game.PauseDelegate (PauseListener);
		}
	}

	void PauseListener(bool value, PauseCause cause) {
		// Unpausing never reactivates the object.
		if (value) {
			gameObject.SetActive (false);
		}
	}
}
