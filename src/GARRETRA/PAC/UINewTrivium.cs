/*
 * Fills a panel with a title, an explanation and an icon sprite; a null or empty explanation
 * becomes an empty string instead of being copied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UINewTrivium : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _explanation;
        [SerializeField]
        private Image _icon;

        private void OnDestroy()
        {
            _name = null;
            _explanation = null;
            _icon = null;
        }

        public void InitView(string title, string explanation, Sprite icon)
        {
            _name.text = title;

            if (!string.IsNullOrEmpty(explanation))
            {
                _explanation.text = explanation;
            }
            else
            {
                _explanation.text = string.Empty;
            }
            // The sprite is assigned even when it is null, which removes any earlier icon.
            _icon.sprite = icon;
        }
    }
}
