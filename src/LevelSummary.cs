/*
 * Fills in an end-of-level result panel. ShowReward starts the star animation, picks a passed,
 * failed or played-badly message, colors the correct percentage and shows any fail reason, while
 * Update counts the coin label up from zero to the reward. PreloadShaders warms up a shader
 * variant collection once.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class LevelSummary : MonoBehaviour {
	[SerializeField]
	private TMP_Text coinsText;

	[SerializeField]
	private TMP_Text passedText;

	[SerializeField]
	private StarsAnim starsAnim;

	[SerializeField]
	private GameObject coinsHolder;

	[SerializeField]
	private GameObject starsHolder;

    [SerializeField]
    private TMP_Text percentageText;
    [SerializeField]
    private TMP_Text failReason;
    [SerializeField]
    private Gradient percentageGradient;

    [SerializeField]
    private ShaderVariantCollection shaders;

	private int maxCoins;

    bool animating;
    float timer;
    float coinCountTime;

	public void ShowReward(int stars, int maxStars, QuateVia.ingame.LevelResultStats resultStats) {
		starsHolder.SetActive(true);
		StartCoroutine(starsAnim.GiveStars(stars, maxStars));

		// pass/fail indicator
		if (stars > 0) {
			passedText.text = Language.Get("level_passed");
		}
		else {
            if (!resultStats.levelPassed) {
                passedText.text = Language.Get("level_failed");
            }
            else {
                passedText.text = Language.Get("level_playedBadly");
            }
		}

		passedText.gameObject.SetActive(true);
		passedText.GetComponent<Animation>().Play();

		coinsText.text = "0";
        maxCoins = resultStats.rewardCoins;
        if (maxCoins > 0) {
	        animating = true;
	        // Counting takes 0.05 seconds per coin, capped at 1.5 seconds: 10 coins take 0.5
	        // seconds, and 30 or more take 1.5.
	        coinCountTime = Mathf.Min(1.5f, maxCoins * 0.05f);
        }

		coinsHolder.SetActive(true);
		coinsHolder.GetComponentInChildren<Animation>().Play();

		// A NaN percentage is shown and colored as 0.
		if (float.IsNaN(resultStats.correctPercentage)) {
			resultStats.correctPercentage = 0;
		}

        percentageText.text = string.Format("{0}%", Mathf.RoundToInt(resultStats.correctPercentage));
        // Mathf.Lerp clamps its factor to 0..1, so 50% or less maps to the gradient start, 75% to
        // its middle and 100% to its end.
        var lerpValue = Mathf.Lerp(0, 1, ((resultStats.correctPercentage - 50) * 2) / 100);
        percentageText.color = percentageGradient.Evaluate(lerpValue);
        percentageText.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(resultStats.failReason))
        {
            failReason.gameObject.SetActive(true);
            failReason.text = resultStats.failReason;
        }
        else
        {
            failReason.gameObject.SetActive(false);
        }
    }

	void Update () {
        if (animating) {
            timer += Time.deltaTime;
            // Min keeps the label from passing maxCoins when the last frame overshoots
            // coinCountTime.
            var numCoins = Mathf.Min((int)((timer / coinCountTime) * maxCoins), maxCoins);
            coinsText.SetText("{0}", numCoins);

            if(timer >= coinCountTime) {
                timer = 0;
                animating = false;
            }
        }
	}

    /// <summary>
    /// Preloads the shaders to prevent lags.
    /// </summary>
    public void PreloadShaders()
    {
        if(shaders != null && !shaders.isWarmedUp) {
            shaders.WarmUp ();
        }
    }
}
