/*
 * Builds an endlessly looping horizontal carousel from button prefabs inside a ScrollRect. Init
 * spawns a fixed row of slot copies. Each frame, Update compares the holder's anchored x with
 * _lastGeneratedPositionX, and for every full item width crossed, MoveLeft or MoveRight destroys
 * the slot at one end and spawns the matching item at the other, so the row never runs out. Drags,
 * the next/prev buttons, Next, Prev and JumpTo only move the holder, and OnEndDrag snaps it to a
 * whole item width. After Init, OnViewUpdate fires every frame and OnItemChanged fires once per
 * item step, so a viewer can style the slots.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;
using GARRETRA.Utility;


namespace GARRETRA
{
    public class LoopItemSlider : MonoBehaviour
    {
        /// <summary>
        /// Parent the slots are spawned into; drags and tweens change its anchored x.
        /// </summary>
        [SerializeField]
        private RectTransform _listHolder = null;
        /// <summary>
        /// Prefabs, one per item; an item index points into this array and, in parallel, into the
        /// actions passed to Init.
        /// </summary>
        [SerializeField]
        private RectTransform[] _buttons = null;

        /// <summary>
        /// Spacing between slots in the holder's local units; one width of holder movement is one
        /// item step.
        /// </summary>
        [SerializeField]
        private float _width = 300;
        [SerializeField]
        private float _height = 308;

        [SerializeField]
        private UnityEngine.UI.ScrollRect _scrollRect = null;
        [SerializeField]
        private EventTrigger _onEndDrag = null;

        [SerializeField]
        private UnityEngine.UI.Button _next;
        [SerializeField]
        private UnityEngine.UI.Button _prev;

        [SerializeField]
        private float _swipeDuration = 0.2f;

        /// <summary>
        /// Lower bound on the slot count, so a short item list still fills the row.
        /// </summary>
        [SerializeField]
        private int _minimalItem = 5;
        /// <summary>
        /// Slots kept left of the centered one; Init starts laying out at -_itemOnLeft * _width so
        /// item 0 lands at x 0.
        /// </summary>
        [SerializeField]
        private int _itemOnLeft = 2;

        [SerializeField]
        private bool _snap = true;

        /// <summary>
        /// Spawned slot instances ordered left to right; MoveLeft and MoveRight shift the array so
        /// index order stays on-screen order.
        /// </summary>
        private RectTransform[] _viewSlots = null;
        private UnityEngine.Events.UnityAction[] ActionButtons = null;

        private bool _initialized = false;

        [SerializeField, Header("Debug")]
        private float _lastGeneratedPositionX;
        /// <summary>
        /// Index into _buttons of the item at x 0, kept in 0.._buttons.Length - 1.
        /// </summary>
        private int _currentSelectedItem;

        private float _centerPositionX;
        private float _widthInWorldPosition;
        /// <summary>
        /// Running Next, Prev or JumpTo tween; while it is non-null, Next and Prev are ignored, and
        /// each completion callback clears it.
        /// </summary>
        private Tween _slideTween;

        private bool _isDrag = false;
        /// <summary>
        /// Set by the next/prev buttons so OnItemChanged can tell button steps from drags; cleared
        /// at the end of each UpdateButtonView that steps.
        /// </summary>
        private bool _isActionFromButton = false;

        /// <summary>
        /// True while a JumpTo tween runs, which silences OnItemChanged for every step it causes.
        /// </summary>
        private bool _ignoredItemChanged = false;

        public RectTransform[] ViewSlots { get { return _viewSlots; } }

        public int CurrentSelectedItem { get { return this._currentSelectedItem; } }
        public float CenterPositionX { get { return this._centerPositionX; } }

        public float WidthInWorldPosition { get { return this._widthInWorldPosition; } }

        public UnityAction OnViewUpdate;

        /// <summary>
        /// Raised once per item step, with true when the step came from the next/prev buttons.
        /// </summary>
        public UnityAction<bool> OnItemChanged;

        private void Awake()
        {
            _scrollRect.onValueChanged.AddListener(OnScrolled);

            // Both drag callbacks are hooked on the one EventTrigger, which drives drag state and
            // snapping.
            EventTrigger.Entry entryD = new EventTrigger.Entry();
            entryD.eventID = UnityEngine.EventSystems.EventTriggerType.EndDrag;
            entryD.callback.AddListener((eventData) => { OnEndDrag(); });
            _onEndDrag.triggers.Add(entryD);

            EventTrigger.Entry entryB = new EventTrigger.Entry();
            entryB.eventID = UnityEngine.EventSystems.EventTriggerType.BeginDrag;
            entryB.callback.AddListener((eventData) => { OnBeginDrag(); });
            _onEndDrag.triggers.Add(entryB);

            if (_next != null)
                UIUtility.SetButtonAction(_next, () =>
                {
                    // Set before Next so the step it causes is reported as a button step.
                    _isActionFromButton = true;
                    Next();
                });

            if (_prev != null)
                UIUtility.SetButtonAction(_prev, () =>
                {
                    _isActionFromButton = true;
                    Prev();
                });
        }

        private void Start()
        {

        }

        private void Update()
        {
            // Nothing to lay out or report until Init has built the slots.
            if (!this._initialized)
                return;

            UpdateButtonView();

            if (OnViewUpdate != null)
                OnViewUpdate();
        }

        private void OnDestroy()
        {
            _listHolder = null;
            _buttons = null;
            _scrollRect = null;
            _onEndDrag = null;
            _next = null;
            _prev = null;
            _viewSlots = null;
            ActionButtons = null;
            _slideTween = null;
        }

        public void Init(UnityAction[] actions)
        {
            if (this._initialized)
                return;

            // With no prefabs nothing is spawned, yet _initialized is still set below, so later
            // Init calls do nothing.
            if (_buttons.Length > 0)
            {
                ActionButtons = actions;

                // Example: 3 prefabs, _itemOnLeft 2 and _minimalItem 5 give max(5, 5) = 5 slots.
                _viewSlots = new RectTransform[Mathf.Max(_buttons.Length + _itemOnLeft, _minimalItem)];
                float pos = -_itemOnLeft * _width;

                // Starting _itemOnLeft items before item 0 centers it: with the numbers above,
                // offset runs 1..5 and spawns items 1,2,0,1,2 at x -600,-300,0,300,600 for width
                // 300.
                int offset = _buttons.Length - _itemOnLeft;
                for (int a = 0; a < _viewSlots.Length; a++)
                {
                    int currentItem = offset % _buttons.Length;
                    var b = SpawnButtonAt(currentItem);
                    b.anchoredPosition = new Vector2(pos, 0);
                    pos += _width;

                    this._viewSlots[a] = b;
                    offset++;
                }

                this._lastGeneratedPositionX = 0;
                this._listHolder.sizeDelta = new Vector2(_width * _viewSlots.Length, 100);

                this._currentSelectedItem = 0;

                // World x that the viewer treats as the carousel center.
                this._centerPositionX = this._listHolder.transform.position.x;

                // World distance between two neighbouring slots, so the viewer can measure world
                // positions in item widths.
                this._widthInWorldPosition = Mathf.Abs(this._viewSlots[0].position.x - this._viewSlots[1].position.x);

                if (this.OnViewUpdate != null)
                    this.OnViewUpdate();
            }

            this._initialized = true;
        }

        public void Init(RectTransform[] buttons, UnityAction[] actions)
        {
            if (this._initialized)
                return;

            // Replaces the serialized prefabs before they are spawned; ignored once initialized.
            _buttons = buttons;

            Init(actions);
        }

        private void UpdateButtonView()
        {
            // If the holder is less than one width from the last aligned position, no slot needs
            // recycling yet.
            if (_listHolder.anchoredPosition.x >= _lastGeneratedPositionX &&
               _listHolder.anchoredPosition.x - _lastGeneratedPositionX < _width ||
               _listHolder.anchoredPosition.x < _lastGeneratedPositionX &&
               _lastGeneratedPositionX - _listHolder.anchoredPosition.x < _width)
                return;

            Debug.LogFormat("UpdateButtonView : {0}, Last : {1}, delta : {2}",
                _listHolder.anchoredPosition.x,
                _lastGeneratedPositionX,
                Mathf.Abs(_listHolder.anchoredPosition.x - _lastGeneratedPositionX));

            bool isSwipeRight = _listHolder.anchoredPosition.x > _lastGeneratedPositionX;
            // A fast move can cross several widths in one frame; width 300 and delta 650 give 2
            // steps and leave a 50 remainder for later frames.
            int count = (int)(Mathf.Abs(_listHolder.anchoredPosition.x - _lastGeneratedPositionX) / _width);

            for (int a = 0; a < count; a++)
            {
                // A holder moving right brings earlier items in from the left, so the right end is
                // recycled.
                if (isSwipeRight)
                {
                    MoveRight();
                    _lastGeneratedPositionX += _width;
                }
                else
                {
                    MoveLeft();
                    _lastGeneratedPositionX -= _width;
                }

                if (OnItemChanged != null && !_ignoredItemChanged)
                    this.OnItemChanged(_isActionFromButton);
            }

            // Cleared here so only the steps of this movement carry the button flag.
            _isActionFromButton = false;
        }

        public void Next()
        {
            // Ignored while a slide runs or a drag is active, so steps never overlap.
            if (this._slideTween != null || this._isDrag)
                return;

            // Moving the holder one width left makes a later UpdateButtonView call MoveLeft and
            // advance the selection by one.
            this._slideTween = this._listHolder.DOAnchorPos(this._listHolder.anchoredPosition - new Vector2(_width, 0), this._swipeDuration);
            this._slideTween.OnComplete(() => { this._slideTween = null; });
            this._slideTween.Play();
        }

        public void Prev()
        {
            if (this._slideTween != null || this._isDrag)
                return;

            // Opposite of Next: one width right leads to MoveRight and the previous item.
            this._slideTween = this._listHolder.DOAnchorPos(this._listHolder.anchoredPosition + new Vector2(_width, 0), this._swipeDuration);
            this._slideTween.OnComplete(() => { this._slideTween = null; });
            this._slideTween.Play();
        }

        private RectTransform SpawnButtonAt(int index)
        {
            var button = Instantiate(this._buttons[index]);
            button.SetParent(this._listHolder, false);
            button.name = "Item-" + index;

            // Actions are matched by prefab index; an index past the end of the actions array gets
            // no action.
            if (ActionButtons != null && index < ActionButtons.Length)
                UIUtility.SetButtonAction(button.GetComponent<Button>(), ActionButtons[index]);

            return button;
        }

        /// <summary>
        /// Recycles the left end: slot 0 is destroyed, the rest shift down, and the following item
        /// is spawned one width right of the old last slot.
        /// </summary>
        [ContextMenu("Move Left")]
        public void MoveLeft()
        {
            //Destroy[0]
            Destroy(this._viewSlots[0].gameObject);

            //Offset array by 1
            for (int a = 1; a < this._viewSlots.Length; a++)
                this._viewSlots[a - 1] = this._viewSlots[a];

            _currentSelectedItem++;
            _currentSelectedItem %= this._buttons.Length;

            // With 3 items, 5 slots and _itemOnLeft 2, the row 1,2,0,1,2 moves the selection to 1,
            // and (1 + 5 - 1 - 2) % 3 = 0 is spawned after the trailing 2.
            int itemToSpawn = (_currentSelectedItem + this._viewSlots.Length - 1 - _itemOnLeft) % this._buttons.Length;
            var rBtnTemp = SpawnButtonAt(itemToSpawn);

            var lastslot = this._viewSlots[_viewSlots.Length - 1];
            rBtnTemp.anchoredPosition = new Vector2(lastslot.anchoredPosition.x + _width, 0);

            this._viewSlots[this._viewSlots.Length - 1] = rBtnTemp;

            // Widens the holder by two widths once a slot lies more than half the holder's width
            // from x 0.
            if (Mathf.Abs(rBtnTemp.anchoredPosition.x) > _listHolder.sizeDelta.x / 2)
                _listHolder.sizeDelta = new Vector2(_listHolder.sizeDelta.x + 2 * _width, _listHolder.sizeDelta.y);
        }

        /// <summary>
        /// Mirror of MoveLeft: the right end is destroyed, slots shift right, and the previous item
        /// is spawned one width left of the first slot.
        /// </summary>
        [ContextMenu("Move Right")]
        public void MoveRight()
        {
            Destroy(this._viewSlots[this._viewSlots.Length - 1].gameObject);

            //Offset Array by 1
            for (int a = this._viewSlots.Length - 1; a > 0; a--)
                this._viewSlots[a] = this._viewSlots[a - 1];

            _currentSelectedItem--;

            // Wraps below zero to the last item.
            if (this._currentSelectedItem < 0)
            {
                _currentSelectedItem = this._buttons.Length - 1;
            }

            this._currentSelectedItem %= this._buttons.Length;

            // The item _itemOnLeft places before the new selection; from the row 1,2,0,1,2 the
            // selection goes from 0 to 2, and (2 + 3 - 2) % 3 = 0 is spawned at the left.
            int offset = (_currentSelectedItem + _buttons.Length - _itemOnLeft) % _buttons.Length;

            var rBtnTemp = SpawnButtonAt(offset);

            var firstslot = this._viewSlots[0];
            rBtnTemp.anchoredPosition = new Vector2(firstslot.anchoredPosition.x - _width, 0);

            this._viewSlots[0] = rBtnTemp;

            if (Mathf.Abs(rBtnTemp.anchoredPosition.x) > _listHolder.sizeDelta.x / 2)
                _listHolder.sizeDelta = new Vector2(_listHolder.sizeDelta.x + 2 * _width, _listHolder.sizeDelta.y);
        }

        private void OnScrolled(Vector2 position)
        {
        }

        public void OnBeginDrag()
        {
            Debug.LogFormat("OnBeginDrag");
            this._isDrag = true;
            // A running slide is completed rather than left half-way, so the drag starts from a
            // whole step.
            if (this._slideTween != null)
                this._slideTween.Kill(true);
        }

        public void OnEndDrag()
        {
            if (_snap)
            {
                float halfWidth = _width / 2;
                // Within a width of the aligned position, the holder goes to the nearer whole
                // step: with width 300 and last 0, x -180 passes the 150 half width and snaps to
                // -300, which Update turns into a MoveLeft; x -100 snaps back to 0.
                if (_listHolder.anchoredPosition.x >= _lastGeneratedPositionX &&
                _listHolder.anchoredPosition.x - _lastGeneratedPositionX < _width ||
                _listHolder.anchoredPosition.x < _lastGeneratedPositionX &&
                _lastGeneratedPositionX - _listHolder.anchoredPosition.x < _width)
                {
                    bool move = Mathf.Abs(_listHolder.anchoredPosition.x - _lastGeneratedPositionX) > _width / 2;
                    if (move)
                    {
                        if (_listHolder.anchoredPosition.x > _lastGeneratedPositionX)
                        {
                            _listHolder.anchoredPosition =
                            new Vector2(_lastGeneratedPositionX + _width, _listHolder.anchoredPosition.y);
                        }
                        else
                        {
                            _listHolder.anchoredPosition =
                            new Vector2(_lastGeneratedPositionX - _width, _listHolder.anchoredPosition.y);
                        }
                    }
                    else
                    {
                        _listHolder.anchoredPosition =
                        new Vector2(_lastGeneratedPositionX, _listHolder.anchoredPosition.y);
                    }


                    Debug.LogFormat("Move : {0}", move);
                }
                else
                {
                    // A width or more away, the holder returns to the last aligned position.
                    _listHolder.anchoredPosition =
                    new Vector2(_lastGeneratedPositionX, _listHolder.anchoredPosition.y);
                }
            }

            this._isDrag = false;
        }

        public void SetEnabledScroll(bool enabled)
        {
            // Disabling the ScrollRect stops drag scrolling; Next, Prev and JumpTo still tween the
            // holder.
            _scrollRect.enabled = enabled;
        }

        public void JumpTo(int jumpCount, float duration)
        {
            if (this._isDrag)
                return;

            // A running slide is completed first so only one tween moves the holder.
            if (this._slideTween != null)
                this._slideTween.Kill(true);

            // A positive jumpCount moves left like repeated Next; UpdateButtonView steps as usual,
            // but no OnItemChanged fires until the completion callback clears this flag.
            this._ignoredItemChanged = true;

            this._slideTween = this._listHolder.DOAnchorPos(this._listHolder.anchoredPosition - new Vector2(_width * jumpCount, 0), duration);
            this._slideTween.OnComplete(() => { this._slideTween = null; this._ignoredItemChanged = false; });
            this._slideTween.Play();
        }
    }
}
