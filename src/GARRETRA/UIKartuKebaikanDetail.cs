using GARRETRA.PAC;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>The popup showing one good-deed card of the collection; it destroys itself when closed.</summary>
    public class UIKartuKebaikanDetail : UIPopup
    {
        [SerializeField]
        private UINewKartuKebaikan _view;

        public void Open(string title, string explanation, Sprite icon)
        {
            _view.InitView(title, explanation, icon);
            Open();
        }
    }
}
