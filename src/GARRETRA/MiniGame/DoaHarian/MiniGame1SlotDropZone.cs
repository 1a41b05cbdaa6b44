/*
 * Accepts a verse piece only while the drag state is Drag, and only if the piece is the item
 * currently being dragged, then switches the state to Swap. It sets GameManager.IsNewItem when the
 * slot is empty or holds a different object, so the drag handler's OnEndDrag runs validation. A
 * piece whose VerseID Id matches the slot's Id is passed to the base SlotDropZone drop. Any other
 * piece is reset to its position and the wrong animation plays at the slot.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
    public class MiniGame1SlotDropZone : SlotDropZone
    {
        public override void OnDrop(PointerEventData eventData)
        {
            if(GameManager.Instance.CurrentState == GameManager.DragState.Drag 
                && eventData.pointerDrag == DragHandler.ItemDragged
                && eventData!=null)
            {
                GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Swap);
                Debug.LogFormat("OnDrop Slot Drop Zone Object : {0}, child count : {1}", eventData.pointerDrag.name, transform.childCount);

                // Child 0 is the piece the slot already holds. Dropping that same piece back into
                // its own slot leaves IsNewItem unset, so no new validation follows.
                if (transform.childCount > 0)
                {
                    if (DragHandler.ItemDragged != transform.GetChild(0).gameObject)
                    {
                        GameManager.Instance.IsNewItem = true;
                    }
                }
                else
                {
                    // An empty slot always counts as a new placement.
                    GameManager.Instance.IsNewItem = true;
                }

                // Both the slot and the dragged piece need a VerseID. For example, slot Id 2 and
                // piece Id 2 pass to the base drop, while piece Id 3 is sent back. IsNewItem has
                // already been set either way, so validation still runs for a wrong drop.
                if (GetComponent<VerseID>().Id == DragHandler.ItemDragged.GetComponent<VerseID>().Id)
                {
                    base.OnDrop(eventData);
                }
                else
                {
                    DragHandler.ItemDragged.GetComponent<MiniGame1DragHandler>().ResetPosition();
                    GameManager.Instance.PlayWrongAnimation(transform.position);
                }
            }
        }
    }
}
