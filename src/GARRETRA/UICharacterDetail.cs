using GARRETRA.PAC;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>The popup showing one character of the collection; it destroys itself when closed.</summary>
    public class UICharacterDetail : UIPopup
    {
        [SerializeField]
        private UINewCharacter _view;

        public void Open(string title, string explanation, GameObject iconPrefab)
        {
            _view.InitView(title, explanation, iconPrefab);
            Open();
        }
    }
}
