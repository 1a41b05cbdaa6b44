/*
 * Drives one memory card's visuals. It keeps front and back sprites, tracks whether the card
 * counts as open, and fires Animator triggers for flipping and removal. The game manager sets the
 * sprites, ID and FlipTime, calls Start itself to show the card face up, and compares the IDs of
 * two open cards to find a match.
 */
using System;
using UnityEngine;
using GARRETRA.Utility;
using UnityPatterns;

namespace GARRETRA.MiniGame.Memory
{
	public class UICard :  MonoBehaviour
	{
        /// <summary>
        /// Both cards of a pair carry the same value; equal IDs count as a match.
        /// </summary>
        public int ID;
        [SerializeField]
		private UnityEngine.UI.Image CardImage;
        [SerializeField]
        private UnityEngine.UI.Image _flipImage;
        [SerializeField]
        private UnityEngine.UI.Button _button;
        private Sprite _frontSprite;
        private Sprite _backSprite;
        private Animator _anim;

        public float FlipTime = 1f;

        public Sprite FrontImage
        {
            get
            {
                return _frontSprite;
            }

            set
            {
                _frontSprite = value;
            }
        }

        public Sprite BackImage
        {
            get
            {
                return _backSprite;
            }

            set
            {
                _backSprite = value;
            }
        }

        public UnityEngine.UI.Button Button
        {
            get
            {
                return _button;
            }

            set
            {
                _button = value;
            }
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        void Awake()
        {
            _anim = GetComponent<Animator>();
        }

        public void Start()
        {
            IsOpen = true;
            CardImage.sprite = FrontImage;
            // Scales animation playback by FlipTime: a FlipTime of 0.4 plays at 2.5 times normal
            // speed.
            _anim.speed = 1f / FlipTime;
        }

        void OnDestroy()
        {
            CardImage = null;
            _flipImage = null;
            _button = null;
            _frontSprite = null;
            _backSprite = null;
            _anim = null;
        }

        public void Pause(bool pause)
        {
            if (pause)
            {
                _anim.speed = 0;
            }
            else
            {
                _anim.speed = 1f / FlipTime; 
            }
        }

        /// <summary>
        /// IsOpen changes at once, so OpenCard rejects another click on this card before the
        /// animation ends. The sprite is only swapped when UpdateCard runs.
        /// </summary>
        public void Flip(bool open)
        {
            IsOpen = open;
            MoveFront();
            _anim.SetTrigger("Flip");
        }

        public void Remove()
        {
            MoveFront();
            _anim.SetTrigger("Remove");
        }

        /// <summary>
        /// Sets the displayed sprite from IsOpen; Flip alone does not change the sprite.
        /// </summary>
        public void UpdateCard()
        {
            if (IsOpen)
            {
                CardImage.sprite = FrontImage;
            }
            else
            {
                CardImage.sprite = BackImage;
            }
        }

        /// <summary>
        /// As the last sibling, the card draws above the others under the same parent.
        /// </summary>
        public void MoveFront()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Hands the object to Recycle instead of destroying it.
        /// </summary>
        public void DestroyCard()
        {
            gameObject.Recycle();
        }

        public void SetFlipImage(Sprite sprite)
        {
            this._flipImage.sprite = sprite;
        }
    }
}
