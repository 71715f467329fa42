using UnityEngine.EventSystems;

namespace QuateVia.GUI
{
	/// <summary>Where the pointer is as the UI sees it.</summary>
	public static class TouchHandler
	{
		/// <summary>True while the pointer is over a UI object.</summary>
		public static bool IsPointerOverGameObject
		{
			get { return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(); }
		}
	}
}
