/*
 * Shows an instruction text that closes on a click outside the modal dialog or a touch that is not
 * over UI. Closing unregisters the click handler, destroys the bubble and then calls the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QuateVia.GUI
{
	public class InstructionsBubble : MonoBehaviour
	{

		public DefaultDelegate listener ;

		public bool ShowButton {
			set { if(nextButton!=null) nextButton.interactable = value; }
			get { return nextButton != null ? nextButton.interactable : false; }
		}

		#region Text Property
		public string text {
			set { textObject.text = value; }
			get { return textObject.text; }
		}
		#endregion

		public TextMeshProUGUI textObject;

		[SerializeField] Button nextButton;

		public void Start()
		{
			QuateVia.ui.GUIHandler.AddClickedOutsideModalListener (OnClick);
		}

		public void OnClick()
		{
			// When a next button is assigned, closing is blocked while that button is not
			// interactable; without a button, any click closes.
			if (nextButton && !ShowButton)
				return;

			Debug.Log ("clicked");
			QuateVia.ui.GUIHandler.RemoveClickedOutsideModalListener (OnClick);
			Destroy (gameObject);
			listener();
		}

		public void Update()
		{
			// A touch that is not over any UI element counts as a click and closes the bubble.
			if (!TouchHandler.IsPointerOverGameObject && TouchReader.touched)
				OnClick ();
		}
	}
}
