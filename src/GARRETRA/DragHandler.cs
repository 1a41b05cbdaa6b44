using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    /// <summary>
    /// A UI item the player drags. While dragged it hangs under the root canvas, so it draws above
    /// everything and lets the drop zone under the pointer take the raycast; a drop zone re-parents
    /// it, otherwise it stays under the root canvas until someone resets it.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// The item being dragged now; null between drags. Shared, so one drag at a time.
        /// </summary>
        protected static GameObject _itemDragged;
        public static GameObject ItemDragged { get { return _itemDragged; } }

        protected Transform _myCanvas;

        private Vector3 _startPosition;

        /// <summary>
        /// The parent the item had when the drag began; a slot that takes the item sets itself here.
        /// </summary>
        public Transform MyOldParent { get; set; }

        protected bool IsMyRootDragCanvas { get { return transform.parent == _myCanvas; } }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Read in Start, as items are often made first and placed under a canvas afterwards.
        /// </summary>
        protected virtual void Start()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                _myCanvas = canvas.rootCanvas.transform;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_itemDragged == gameObject)
            {
                _itemDragged = null;
            }
            _myCanvas = null;
            MyOldParent = null;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _itemDragged = gameObject;
            _startPosition = transform.position;
            MyOldParent = transform.parent;

            transform.SetParent(_myCanvas);
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            transform.position = eventData.position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _itemDragged = null;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        /// <summary>
        /// Sends the item back to the parent and place it had when the drag began.
        /// </summary>
        public void ResetPosition()
        {
            transform.SetParent(MyOldParent);
            transform.position = _startPosition;
        }
    }
}
