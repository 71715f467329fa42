/*
 * Ends a trial through the base behaviour and then hides the hint banner, which GenerateTrial
 * shows again for the next trial.
 */
using QuateVia.game;
using UnityEngine;

namespace QuateVia.ingame
{
	public class TempleGameTrialBehaviour : BaseTrialBehaviour
	{
		private TempleGame templeGame = null;

		protected override void Awake()
		{
			base.Awake();
			this.templeGame = this.baseModule as TempleGame;
		}

		protected internal override void EndTrial()
		{
			base.EndTrial();
			templeGame.SetBannerVisible(false);
		}
	}
}
