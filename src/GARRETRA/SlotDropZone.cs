using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    public class SlotDropZone : DropZone
    {
        public override void OnDrop(PointerEventData eventData)
        {
            DragHandler d = eventData.pointerDrag.GetComponent<DragHandler>();
            if (d != null && d.enabled)
            {
                DragHandler dro = gameObject.GetComponentInChildren<DragHandler>();
                if (dro != null)
                {
                    if(d.MyOldParent.gameObject.GetComponent<FreeDropZone>() != null)
                    {
                        dro.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }
                    dro.transform.SetParent(d.MyOldParent, false);
                    ResetRectTransform(dro.gameObject);

                }
                d.MyOldParent = transform;
                d.transform.SetParent(transform, false);
                ResetRectTransform(eventData.pointerDrag);
            }
        }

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
