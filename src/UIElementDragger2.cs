using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;



/// <summary>
/// Drag-to-reorder for UI elements tagged DRAGGABLE_TAG that share a parent. On drop, the cards
/// between the old and new slot slide by one slot, and the dragged card takes the drop target's
/// place.
/// </summary>
public class UIElementDragger2 : MonoBehaviour
{
    public const string DRAGGABLE_TAG = "UIDraggable2";

    // keep track of whether a UI element is currently being dragged
    bool dragging = false;

    // keep track of the original position of the UI element
    Vector2 originalPosition;

    // keep track of the UI element that's actually being dragged
    Transform objectToDrag;

    // keep track of the image component of the UI element being dragged
    Image objectToDragImage;


    /// <summary>
    /// Raised only after a drop onto another draggable. It is not raised when the card snaps back.
    /// </summary>
    public System.Action onDragComplete = () => {};
    int object_to_drag_index;
    /// <summary>
    /// Cleared on every mouse release and set again 0.2 seconds later, so a press inside that
    /// window starts no drag.
    /// </summary>
    bool enable = true;


    void Update()
    {
        // if the left mouse button has just been pressed down
        if (Input.GetMouseButtonDown(0) && enable)
        {
            // attempt to get the transform of the UI element underneath the cursor
            objectToDrag = GetDraggableTransformUnderMouse();

            // if the specified object is not null
            if (objectToDrag != null)
            {
                // tell the script that we are now dragging a UI element
                dragging = true;
                // Read before SetAsLastSibling, so it holds the slot the card came from. Every
                // index computed on release depends on this value.
                object_to_drag_index = objectToDrag.GetSiblingIndex();
                // move the specified UI element to the 'top' of the Z axis
                objectToDrag.SetAsLastSibling();

                // save the position of the UI element before we start dragging it
                originalPosition = objectToDrag.position;

                // save the image component of the UI element being dragged
                objectToDragImage = objectToDrag.GetComponent<Image>();

                // let raycasts pass through the UI element while it is being dragged
                objectToDragImage.raycastTarget = false;
            }
        }

        // if we are dragging an object, move the object around
        if (dragging)
        {
            // To drag elements I am getting the parent of the Page_Layout object in the game manager current instance to access the transforms that will be in motion.
            Vector2 pos;
            // The drag canvas is found through the parent of GameManager.instance.page_layout, and
            // that parent must carry a Canvas. Its worldCamera is used to map the mouse into
            // canvas space.
            Canvas myCanvas = GameManager.instance.page_layout.parent.GetComponent<Canvas>();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out pos);
            if (objectToDrag != null)
            {
                objectToDrag.position = myCanvas.transform.TransformPoint(pos);
            }
        }

        // if we are dragging an object and we release the left mouse button
        if (Input.GetMouseButtonUp(0) && enable)
        {
            if (objectToDrag != null)
            {
                // attempt to get the transform of the draggable UI element underneath the cursor
                var transformUnderMouse = GetDraggableTransformUnderMouse();

                // if the specified transform is not null
                if (transformUnderMouse != null)
                {
                    // Handles a drag toward a lower index. For example, with the card taken from
                    // index 5 and dropped on index 2, the cards at 2, 3 and 4 each shift one slot
                    // up.
                    if (object_to_drag_index > transformUnderMouse.GetSiblingIndex()) {

                        var drop_point_index = transformUnderMouse.GetSiblingIndex();

                        var sibling_transforms = new List<Transform>();

                        // The dragged card now sits last, so the children from drop_point_index up
                        // to but not including object_to_drag_index are exactly the cards it
                        // passed over.
                        for (int k = drop_point_index; k < object_to_drag_index; k++) {
                            var child = transformUnderMouse.parent.GetChild(k);
                            sibling_transforms.Add(child);                            
                        }

                        var l = drop_point_index;

                        foreach (var item in sibling_transforms)
                    {
                        
                    Transform target_sibling = null;
                    
                    // Every card except the last one collected moves to where its next neighbour
                    // is. The last one moves to the dragged card's original position.
                    if (l < drop_point_index + sibling_transforms.Count - 1) {                
                            target_sibling = transformUnderMouse.parent.GetChild(l + 1);
                    }
                    else
                    {
                        target_sibling = null;                        
                    }
                        
                        if (target_sibling != null) {
                            item.DOMove(target_sibling.position, 0.4f);
                            // Re-indexing inside the loop changes which child GetChild(l + 1)
                            // returns on the next pass. The target position is read before this
                            // call for that reason.
                            item.SetSiblingIndex(l+1);
                        } else {                            
                            item.DOMove(originalPosition, 0.4f);
                            // The last shifted card takes the slot just below the dragged card's
                            // old index.
                            item.SetSiblingIndex(object_to_drag_index - 1);
                        }
                    
                        l++;
                    }

                    objectToDrag.DOMove(transformUnderMouse.position, 0.4f);
                    // Set after the loop so the dragged card ends up exactly at the drop index.
                    objectToDrag.SetSiblingIndex(drop_point_index);

                    }
                    else {

                        // Here we have to move the target one extra index to account for the object being dragged

                        var drop_point_index = transformUnderMouse.GetSiblingIndex();

                        var sibling_transforms = new List<Transform>();
                        // Handles a drop at an index at or above the start. Cards are collected
                        // from the drop index down to object_to_drag_index, inclusive of both. For
                        // example, from 2 to 5 the list is 5, 4, 3, 2.
                        for (int k = transformUnderMouse.GetSiblingIndex(); k > object_to_drag_index -1; k--) {
                            var child = transformUnderMouse.parent.GetChild(k);
                            sibling_transforms.Add(child);
                        }

                        var l = drop_point_index;

                        foreach (var item in sibling_transforms)
                        {
                        
                    Transform target_sibling = null;
                    
                    // Each collected card moves to the position of the child one index below it.
                    // The card at object_to_drag_index moves to the dragged card's original
                    // position.
                    if (l > object_to_drag_index) {                
                            target_sibling = transformUnderMouse.parent.GetChild(l - 1);
                    }
                    else
                    {
                        target_sibling = null;                        
                    }
                        
                        if (target_sibling != null) {
                            item.DOMove(target_sibling.position, 0.4f);
                        } else {                            
                            item.DOMove(originalPosition, 0.4f);
                        }
                    
                        l--;
                    }

                    objectToDrag.DOMove(transformUnderMouse.position, 0.4f);
                    // Placed one past the drop index because the dragged card's own slot was
                    // vacated below it.
                    objectToDrag.SetSiblingIndex(drop_point_index + 1);


                    }

                    onDragComplete();

                }
                else
                {
                    // Dropped on nothing draggable, so the card goes back to its old sibling slot
                    // and position with no animation.
                    objectToDrag.SetSiblingIndex(object_to_drag_index);

                    // return the selected UI element back to its original position
                    objectToDrag.position = originalPosition;
                }

                // Restores hit-testing so the card can be picked up again. It was turned off
                // during the drag so the raycast could see the element beneath it.
                objectToDragImage.raycastTarget = true;

                // no more object selected so set it to null
                objectToDrag = null;
            }

            // tell the script that we are no longer currently dragging an object
            dragging = false;

            enable = false;
            StartCoroutine(waitToEnable());
        }
    }


    System.Collections.IEnumerator waitToEnable() {
        yield return new WaitForSeconds(0.2f);
        enable = true;
    }

    /// <summary>
    /// Used to get the GameObject of the UI element underneath the mouse cursor
    /// </summary>
    /// <returns></returns>
    GameObject GetObjectUnderMouse()
    {
        // create a new event data with the position of the mouse cursor
        var pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        
        // raycast our event data in the event system and get the objects hit by the ray cast
        EventSystem.current.RaycastAll(pointer, hitObjects);

        // An empty hit list means nothing is under the cursor.
        if (hitObjects.Count <= 0) return null;

        // return the first thing we hit
        var firstObjectHit = hitObjects.First().gameObject;
        // Only the topmost hit is considered. A non-draggable element on top hides a draggable one
        // below it.
        return firstObjectHit;
    }

    // cache it so we don't keep allocating memory on the heap
    List<RaycastResult> hitObjects = new List<RaycastResult>();

    /// <summary>
    /// Used to get the UI element under the mouse cursor with the specified tag
    /// </summary>
    /// <returns></returns>
    Transform GetDraggableTransformUnderMouse()
    {
        var clickedObject = GetObjectUnderMouse();

        // if we have hit a valid object and that object is tagged with the DRAGGABLE_TAG
        if (clickedObject != null && clickedObject.tag == DRAGGABLE_TAG)
            return clickedObject.transform;

        // otherwise return null since we haven't hit a valid object with
        // the DRAGGABLE_TAG tag
        return null;
    }
}
