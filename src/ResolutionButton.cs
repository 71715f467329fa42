/*
 * Hides this button when any BaseTrialGame is in the scene; otherwise a click switches to the
 * "Resolution Menu".
 */
using UnityEngine;
using QuateVia.ingame;
public class ResolutionButton : MonoBehaviour
{
	void Awake()
    {
        BaseTrialGame trialGame = Object.FindObjectOfType<BaseTrialGame>();
        if (trialGame)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClick() {
		MenuManager.Instance.SwitchMenu ("Resolution Menu", null);
	}
}
