/*
 * Makes a placed item draggable with the pointer. OnPointerDown records where inside the item it
 * was grabbed, and OnDrag moves the item onto the DraggingLayer object and keeps that grab point
 * under the pointer. OnEndDrag picks the background slot whose centre is nearest to the item's
 * centre and hands the drop to gameModule.LocateItem with scoring enabled. movable starts true in
 * Start and is cleared by LocateItem after a correct placement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QuateVia.adaptation;
using QuateVia.game;
using Prime31.GoKitLite;
using TextField = TMPro.TMP_Text;


namespace QuateVia.ingame{
    public class PictureLocationGameItem : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler {

    	private Canvas canvas;

		private GameObject draggingLayer; //Layer where the item will rest when dragging occurs.


    	public PictureLocationGame gameModule;

    	public PictureLocationGame.PictureLocationGameBackground slot;
    	public PictureLocationGameAdaptation.LocationItem itemModel;



    	Vector2 dragOffset;


    	public bool movable;

    	public Image itemImage;

    	public void Start() {
    		movable = true;
    		canvas = GetComponentInParent<Canvas>();

    		// Looked up by name, so the scene must contain an object called DraggingLayer.
    		draggingLayer = GameObject.Find("DraggingLayer");
    	}

		void IDragHandler.OnDrag (PointerEventData eventData) {
			if (eventData.dragging && movable) {
				// worldPositionStays is true, so taking the item out of its slot does not make it
				// jump.
				gameObject.transform.SetParent(draggingLayer.transform, true);
				Vector2 localPoint;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPoint);
				// Subtracting the offset keeps the grabbed point under the pointer instead of
				// snapping the item's pivot to it.
				transform.position = canvas.transform.TransformPoint(localPoint - dragOffset);
			} 
		}

		void IEndDragHandler.OnEndDrag (PointerEventData eventData) {
			// Where's the nearest other object? 
			Vector2 oPos = GetWorldMiddle((RectTransform) transform);
			float dist = 0f;
			PictureLocationGame.PictureLocationGameBackground oCand = null;
			foreach(PictureLocationGame.PictureLocationGameBackground back in gameModule.backs){
				Vector2 bPos = GetWorldMiddle((RectTransform) back.gameObject.transform);
				// Squared distance orders candidates the same way as true distance, without a
				// square root.
				float d = (oPos - bPos).sqrMagnitude;
				// The null test makes the first background the starting candidate.
				if(oCand == null || d < dist){
					dist = d;
					oCand = back;
				}
			}
			gameModule.LocateItem(oCand, this.gameObject, true);
		}

		/// <summary>
		/// Averages the four world corners, which gives the rect's centre whatever its pivot is.
		/// </summary>
		private Vector2 GetWorldMiddle(RectTransform trans){
			Vector3[] corners = new Vector3[4];
			trans.GetWorldCorners(corners);
			float avgX = 0f;
			float avgY = 0f;
			for(int i = 0; i < 4; i++) {
				avgX += corners[i].x / 4f;
				avgY += corners[i].y / 4f;
			}
			return new Vector2(avgX, avgY);
		}

		void IBeginDragHandler.OnBeginDrag (PointerEventData eventData) {
		}
    	
		public void OnPointerDown (PointerEventData eventData)
		{
			Vector2 localPoint;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPoint);
			// Stored relative to the item's own pivot and later subtracted in OnDrag.
			dragOffset = localPoint;
		}
   	  }
}
