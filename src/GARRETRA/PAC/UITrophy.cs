/*
 * Shows one trophy icon, using the active sprite when completed and the inactive one otherwise;
 * the fields are protected so subclasses such as UIToyBoxTrophy can use them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UITrophy : MonoBehaviour
    {
        [SerializeField]
        protected Image _iconHolder;
        [SerializeField]
        protected Sprite _activeIcon;
        [SerializeField]
        protected Sprite _deactiveIcon;

        private void OnDestroy()
        {
            _iconHolder = null;
            _activeIcon = null;
            _deactiveIcon = null;
        }

        public void InitView(bool completed)
        {
            _iconHolder.sprite = completed ? _activeIcon : _deactiveIcon;
        }
    }
}
