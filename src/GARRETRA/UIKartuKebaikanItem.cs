using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>A good-deed card in the collection grid: its icon, with a lock over it while locked.</summary>
    public class UIKartuKebaikanItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private GameObject _lock;

        /// <summary>A locked card still answers a click (with how to unlock it).</summary>
        public void Init(bool enabled, UnityAction Action)
        {
            _lock.SetActive(!enabled);
            _button.SetButtonAction(Action);
        }

        public void SetIcon(Sprite icon)
        {
            _icon.sprite = icon;
        }
    }
}
