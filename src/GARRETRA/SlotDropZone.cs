/*
 * Drop target that holds one dragged item. Dropping onto a filled slot sends the occupant back to
 * where the dragged item came from, and both items are recentred.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    public class SlotDropZone : DropZone
    {
        public override void OnDrop(PointerEventData eventData)
        {
            DragHandler dragHandler = eventData.pointerDrag.GetComponent<DragHandler>();
            if (dragHandler != null && dragHandler.enabled)
            {
                // Looked up before the dragged item is reparented; afterwards this search could
                // return the dragged item itself.
                DragHandler occupant = gameObject.GetComponentInChildren<DragHandler>();
                if (occupant != null)
                {
                    // MyOldParent must be read here, before it is overwritten below. An occupant
                    // sent to a free zone gets raycast blocking back so it receives pointer events
                    // again.
                    if(dragHandler.MyOldParent.gameObject.GetComponent<FreeDropZone>() != null)
                    {
                        occupant.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }
                    occupant.transform.SetParent(dragHandler.MyOldParent, false);
                    ResetRectTransform(occupant.gameObject);

                }
                dragHandler.MyOldParent = transform;
                dragHandler.transform.SetParent(transform, false);
                ResetRectTransform(eventData.pointerDrag);
            }
        }

        /// <summary>
        /// SetParent with false keeps local values, so anchors, position and rotation are reset
        /// here to the slot's centre.
        /// </summary>
        private void ResetRectTransform(GameObject item)
        {
            var rectTransform = item.GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.anchoredPosition = new Vector2(0, 0);
            rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }

}
