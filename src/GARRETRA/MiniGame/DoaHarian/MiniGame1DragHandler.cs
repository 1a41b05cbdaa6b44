/*
 * Handles dragging and tapping of a verse piece, with every step gated on the shared GameManager
 * drag state. OnPointerDown moves the state from Idle to PointerDown, brings the piece's group to
 * the front, blocks raycasts on other objects and enlarges the piece. From PointerDown,
 * OnBeginDrag moves to Drag and OnEndDrag returns to Idle; a release without a drag goes through
 * OnPointerUp, which plays the verse audio instead. After a drop that MiniGame1SlotDropZone flags
 * as new, OnEndDrag asks GameManager to validate the board.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.DoaHarian
{
    public class MiniGame1DragHandler : DragHandler, IScalable
    {
        [SerializeField] private float _offsetTopPlayVerse = .5f;

        private PlayVerseManager _playVerseManager;

        private bool _isClickOnArea;

        protected override void Awake()
        {
            base.Awake();
            // OnPointerUp calls this PlayVerseManager without a null check, so the component must
            // sit on the same GameObject.
            _playVerseManager = GetComponent<PlayVerseManager>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _playVerseManager = null;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A drag starts only after OnPointerDown has moved the state to PointerDown and no
            // other item is being dragged; OnDrag and OnEndDrag then act only when _itemDragged is
            // this object.
            if (GameManager.Instance.CurrentState == GameManager.DragState.PointerDown && _itemDragged == null)
            {
                GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Drag);
                base.OnBeginDrag(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (_itemDragged == gameObject)
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (_itemDragged == gameObject)
            {
                base.OnEndDrag(eventData);
                // ResetPosition runs only when IsMyRootDragCanvas still holds after the base
                // end-drag handling.
                if (IsMyRootDragCanvas) ResetPosition();
                ScaleDown();
                // Turns back on the raycasts that OnPointerDown switched off for every other
                // object.
                GameManager.Instance.SetActiveRaycastExcept(gameObject, true);
                GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Idle);

                // IsNewItem is set by MiniGame1SlotDropZone.OnDrop. It is cleared before
                // CheckForValidation, so each drop triggers one validation.
                if (GameManager.Instance.IsNewItem)
                {
                    GameManager.Instance.IsNewItem = false;
                    GameManager.Instance.CheckForValidation();
                }
            }
        }

        public void OnPointerDown()
        {
            if (GameManager.Instance.CurrentState == GameManager.DragState.Idle)
            {
                // Moving a transform to another parent and straight back leaves it as the last
                // sibling, which draws it on top. Inside a slot or forbid zone, the zone itself is
                // brought to the front of its own parent.
                if (transform.parent.GetComponent<MiniGame1SlotDropZone>() != null
                    || transform.parent.GetComponent<ForbidDropZone>())
                {
                    var grandParent = transform.parent.parent;

                    transform.parent.SetParent(_myCanvas);
                    transform.parent.SetParent(grandParent);
                }
                else if (transform.parent.parent.GetComponent<FreeDropZone>() != null)
                {
                    var grandParent = transform.parent.parent;

                    transform.parent.SetParent(_myCanvas);
                    transform.parent.SetParent(grandParent);
                }
                else
                {
                    // Otherwise only the piece itself is moved to the end of its parent's
                    // children.
                    var parent = transform.parent;
                    transform.SetParent(_myCanvas);
                    transform.SetParent(parent);
                }

                GameManager.Instance.ChangeDragStateTo(GameManager.DragState.PointerDown);
                GameManager.Instance.SetActiveRaycastExcept(gameObject, false);
                ScaleUp();
            }
        }

        public void OnPointerUp()
        {
            if (GameManager.Instance.CurrentState == GameManager.DragState.PointerDown)
            {
                // A tap without a drag plays this piece's verse.
                _playVerseManager.PlayVerse();
                ScaleDown();
                GameManager.Instance.SetActiveRaycastExcept(gameObject, true);
                GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Idle);
            }
        }

        public void ScaleUp()
        {
            // Enlarges the piece by 1.3 on x and y and keeps z at 1; ScaleDown restores the scale
            // to 1.
            transform.localScale = new Vector3(1.3f, 1.3f, 1);
        }

        public void ScaleDown()
        {
            transform.localScale = Vector3.one;
        }
    }
}
