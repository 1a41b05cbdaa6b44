/*
 * Drop target that rejects drops: a dragged object with an enabled DragHandler is sent back by
 * ResetPosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA {
    public class ForbidDropZone : DropZone {

        public override void OnDrop( PointerEventData eventData ) {
            DragHandler dragHandler = eventData.pointerDrag.GetComponent<DragHandler>();
            if ( dragHandler != null && dragHandler.enabled ) {
                dragHandler.ResetPosition();
            }
        }
    }
}
