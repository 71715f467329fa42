/*
 * Adds temple reactions after the base click handling. A correct pick removes the object's click
 * handlers and moves the player onto its tile, and a wrong pick tints the billboard, sinks the
 * tile and plays the wrong-answer animation.
 */
using QuateVia.game;
using UnityEngine;

namespace QuateVia.ingame
{
	public class TempleGameItemBehaviour : BaseItemBehaviour
	{
		[Header("Temple Game Item Behaviour")]
		[SerializeField] private Color wrongColor = Color.white;

		private TempleGame templeGame = null;

		protected override void Awake()
		{
			base.Awake();
			this.templeGame = this.baseModule as TempleGame;
		}

		protected internal override void CorrectItemClicked(GameObject gameItem)
		{
			base.CorrectItemClicked(gameItem);

			TempleTrialObject tto = gameItem.GetComponent<TempleTrialObject>();
			if (tto != null)
			{
				tto.RemoveClickHandlers();
				templeGame.PlayCorrectAnswerAnim(tto, tto.Tile.transform.position);
			}
		}

		protected internal override void WrongItemClicked(GameObject gameItem)
		{
			base.WrongItemClicked(gameItem);

			TempleTrialObject tto = gameItem.GetComponent<TempleTrialObject>();
			if (tto != null)
			{
				tto.BillboardColor = wrongColor;
				// An unusable tile sinks and is skipped when later trials look for tiles.
				tto.Tile.Usable = false;
				templeGame.PlayWrongAnswerAnim(tto, tto.Tile.transform.position);
			}
		}
	}
}
