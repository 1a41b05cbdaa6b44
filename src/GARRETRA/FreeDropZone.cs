/*
 * Drop target that adopts dropped objects: a non-null dragged object with an enabled DragHandler
 * is reparented under this zone's transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA {
    public class FreeDropZone : DropZone {

		public override void OnDrop( PointerEventData eventData ) {

			if ( eventData.pointerDrag ) {
				DragHandler dragHandler = eventData.pointerDrag.GetComponent<DragHandler>();
				if ( dragHandler != null && dragHandler.enabled ) {
					dragHandler.transform.SetParent( transform );
				}
			}
		}
	}
}
