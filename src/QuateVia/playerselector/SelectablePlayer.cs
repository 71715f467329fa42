using System;
using QuateVia.avatar;
using QuateVia.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.playerselector {
	/// <summary>
	/// A player's card in the player selector: the avatar in its holder and the name. A click on
	/// the card's button goes to the selector.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class SelectablePlayer : MonoBehaviour {
		public Transform avatarHolder;
		public TMP_Text playerName;

		[NonSerialized] public PlayerAvatar playerAvatar;
		[NonSerialized] public AvatarExpressions avatarExpressions;
		[NonSerialized] public PlayerSelector playerSelector;

		public Player PlayerData { get; set; }

		public RectTransform rectTrans { get { return (RectTransform)transform; } }

		void Awake() {
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		public void OnClick() {
			playerSelector.PlayerClicked(this);
		}

		/// <summary>Plays or stops the avatar's animation.</summary>
		public void EnableAnimation(bool enable) {
			Animator animator = avatarHolder.GetComponentInChildren<Animator>(true);
			if (animator != null) animator.enabled = enable;
		}

		/// <summary>Shows or hides the avatar.</summary>
		public void setVisible(bool visible) {
			avatarHolder.gameObject.SetActive(visible);
		}
	}
}
