/*
 * Lets the user drag UI elements tagged UIDraggable and drop one onto another to swap them. Update
 * polls the mouse. On press it picks the topmost raycast hit, and while held it moves that element
 * with the pointer in the canvas found through GameManager. On release it either tweens the two
 * elements into each other's places and fires onDragComplete, or snaps the dragged one back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIElementDragger : MonoBehaviour {

	public const string DRAGGABLE_TAG = "UIDraggable";

	public Action onDragComplete = delegate() {};
	bool dragging = false;
	Vector2 originalPosition;
	Transform objectToDrag;
	Image objectToDragImage;

	/// <summary>
	/// Sibling index before the drag, restored on a failed drop or given to the drop target on a
	/// swap.
	/// </summary>
	int object_to_drag_index;

	private List <RaycastResult> hitObjects = new List <RaycastResult>();

	void Update () {
		//Mouse button down, might start dragging
		if (Input.GetMouseButtonDown (0)) {
			objectToDrag = GetDraggableTransformUnderMouse();

			//Get the first DraggableUI
			if (objectToDrag != null) {
				dragging = true;
				object_to_drag_index = objectToDrag.GetSiblingIndex();
				Debug.Log("object_to_drag_index" + object_to_drag_index);
				// Moved to the end of the sibling list so it renders above its siblings while
				// dragged.
				objectToDrag.SetAsLastSibling();
				
				originalPosition = objectToDrag.position;
				objectToDragImage = objectToDrag.GetComponent<Image>();
				// Turned off so the release raycast finds the element beneath the dragged one
				// rather than the dragged one itself.
				objectToDragImage.raycastTarget = false;
			}

		}

		//Update the position of the objectToDrag when dragging
		if (dragging) {
			Vector2 movePos;
			Canvas canvas = GameManager.instance.page_layout.parent.GetComponent<Canvas>();
			RectTransformUtility.ScreenPointToLocalPointInRectangle (
					canvas.transform as RectTransform, Input.mousePosition,
					canvas.worldCamera,
					out movePos
				);

			if (objectToDrag != null) {
				objectToDrag.position = canvas.transform.TransformPoint(movePos);
			}
		}
		
		//Mouse button up, might cancel the dragging
		if (Input.GetMouseButtonUp (0)) {
			if (objectToDrag != null) {
				Transform hoverSlot = GetDraggableTransformUnderMouse();

				if (hoverSlot != null) {
					// Swaps positions with 0.4 second DOTween moves and gives the target the
					// dragged element's old sibling index.
					objectToDrag.DOMove(hoverSlot.position, 0.4f, false);
					hoverSlot.DOMove(originalPosition, 0.4f, false);

					objectToDrag.SetSiblingIndex(hoverSlot.GetSiblingIndex() + 1);
					hoverSlot.SetSiblingIndex(object_to_drag_index);

					onDragComplete();
				} else {
					objectToDrag.SetSiblingIndex(object_to_drag_index);
					objectToDrag.position = originalPosition;
				}
				
				objectToDragImage.raycastTarget = true;
				objectToDrag = null;
			}

			dragging = false;
		}
	}
	//Get the GameObject UNDER the mouse button
	private GameObject GetObjectUnderMouse() {
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = Input.mousePosition;
		EventSystem.current.RaycastAll (pointer, hitObjects);
		
		// Only the first hit counts, so a draggable covered by another raycast target is never
		// picked.
		if (hitObjects.Count <= 0) return null;
		return hitObjects.First().gameObject;
	}

	private Transform GetDraggableTransformUnderMouse() {
		GameObject clickedObject = GetObjectUnderMouse();
		if (clickedObject != null && clickedObject.tag == DRAGGABLE_TAG) {
			return clickedObject.transform;
		}
		
		return null;
	}
}
