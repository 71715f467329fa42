/*
 * Extends the UI Button so it can also be dragged. Begin-drag records the pointer's offset from
 * the button in the parent rectangle's local space, each drag step moves the button to keep that
 * offset, and end-drag fires OnDrop. OnDragBegin fires when a drag starts, and clicks are ignored
 * while a drag is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;

// Button Click
// https://forum.unity3d.com/threads/button-click-and-drag.441668/

public class uGUIDraggableButton : Button, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public UnityEvent OnDrop
	{
		get
		{
			return _onDrop;
		}
		set
		{
			_onDrop = value;
		}
	}

	public UnityEvent OnDragBegin
	{
		get
		{
			return _onDragBegin;
		}
		set
		{
			_onDragBegin = value;
		}
	}
	
	UnityEvent _onDrop = new UnityEvent();
	UnityEvent _onDragBegin = new UnityEvent();
	public bool dragEnabled = true;
	/// <summary>
	/// True only between an accepted begin-drag and its end-drag; OnDrag and OnEndDrag do nothing
	/// otherwise.
	/// </summary>
	bool dragON = false;
	public RectTransform rectParent;
	Vector2 dragOffset;
	
	RectTransform _transform = null;
	
	protected override void Start () 
	{
		base.Start();
		_transform = GetComponent<RectTransform>();
	}
	
	public override void OnPointerClick(PointerEventData eventData)
	{
		if(dragON)
		{
			return;
		}
		base.OnPointerClick(eventData);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!dragEnabled)
			return;
		
		if (!IsInteractable())
			return;
		
		if (rectParent == null)
		{
			// Without an assigned parent, the enclosing Canvas's RectTransform is used as the drag
			// space.
			rectParent = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		}
		
		if (OnDragBegin != null)
			OnDragBegin.Invoke();
		
		Vector2 touchPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rectParent, eventData.position, Camera.main, out touchPos);
		// Example: the pointer at (120, 50) over a button at (100, 40) gives an offset of (20,
		// 10); moving the pointer to (200, 80) then places the button at (180, 70).
		dragOffset = touchPos - (Vector2)_transform.localPosition;
		// Moving to the last sibling draws the button above its siblings while dragged.
		_transform.SetAsLastSibling();
		dragON = true;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (dragON)
		{
			Vector2 touchPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectParent, eventData.position, Camera.main, out touchPos);
			_transform.localPosition = touchPos - dragOffset;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(dragON)
		{
			dragON = false;
			if (OnDrop != null)
			{
				OnDrop.Invoke();
			}
		}
	}
}
