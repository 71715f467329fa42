using QuateVia.user;
using TMPro;
using UnityEngine;

namespace QuateVia.playerselector {
	/// <summary>The player group panel's list: shows the current user's group.</summary>
	public class PlayerGroupList : MonoBehaviour {
		public TMP_Text groupName;

		/// <summary>Fills every list in the scene.</summary>
		public static void PopulateListStatic() {
			foreach (PlayerGroupList list in FindObjectsOfType<PlayerGroupList>())
				list.groupName.text = UserHandler.Instance.CurrentUser.CurrentGroup.groupName;
		}
	}
}
