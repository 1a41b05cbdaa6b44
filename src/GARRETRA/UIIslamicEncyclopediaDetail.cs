using GARRETRA.PAC;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>The popup showing one Islamic encyclopedia entry; it destroys itself when closed.</summary>
    public class UIIslamicEncyclopediaDetail : UIPopup
    {
        [SerializeField]
        private UIIslamicEncyclopedia _view;

        public void Open(string title, string explanation)
        {
            _view.InitView(title, explanation);
            Open();
        }
    }
}
