using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The collection popup: leads to the character menu (a slider of characters) and the good-deed card
    /// menu (a grid). It destroys itself when closed. The slider's source items wait in ObjectPool.
    /// </summary>
    public class UIKoleksi : UIPopup
    {
        [SerializeField]
        private Button _openKarakterMenuBtn;
        [SerializeField]
        private Button _openKartuKebaikanMenuBtn;
        [SerializeField]
        private UIGeneralEncyclopediaMenu _UIKarakterMenu;
        [SerializeField]
        private UIGeneralEncyclopediaMenu _UIKartuKebaikanMenu;
        [SerializeField]
        private LoopItemSlider _loopItemSlider;
        [SerializeField]
        private RectTransform _objectPool;

        public UIGeneralEncyclopediaMenu UIKarakterMenu { get { return _UIKarakterMenu; } }
        public UIGeneralEncyclopediaMenu UIKartuKebaikanMenu { get { return _UIKartuKebaikanMenu; } }
        public LoopItemSlider LoopItemSlider { get { return _loopItemSlider; } }
        public RectTransform ObjectPool { get { return _objectPool; } }

        /// <summary>The sub-menus are set up with the popup.</summary>
        public new void Init()
        {
            base.Init();
            _UIKarakterMenu.Init();
            _UIKartuKebaikanMenu.Init();
        }

        public void SetOpenKarakterMenuBtn(UnityAction Action) { _openKarakterMenuBtn.SetButtonAction(Action); }

        public void SetOpenKartuKebaikanMenuBtn(UnityAction Action) { _openKartuKebaikanMenuBtn.SetButtonAction(Action); }
    }
}
