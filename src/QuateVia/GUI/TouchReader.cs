using UnityEngine;

namespace QuateVia.GUI
{
	/// <summary>The player's taps: a touch or a click of the main button.</summary>
	public static class TouchReader
	{
		/// <summary>True in the frame a tap begins.</summary>
		public static bool touched
		{
			get { return Input.GetMouseButtonDown(0); }
		}
	}
}
