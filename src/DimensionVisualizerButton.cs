/*
 * Hides its own GameObject on Awake when no dimension settings exist; otherwise a click opens the
 * "DimensionKnowledge" menu.
 */
using UnityEngine;

using QuateVia;
using QuateVia.game;
using QuateVia.player;
using QuateVia.adaptation;
using QuateVia.adaptation.dimension;

public class DimensionVisualizerButton : MonoBehaviour {
	void Awake()
	{
		if (GameSettings.dimensionSettings == null)
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		MenuManager.Instance.SwitchMenu("DimensionKnowledge");
	}
}
