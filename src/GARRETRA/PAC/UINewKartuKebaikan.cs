/*
 * Fills a card panel by writing the title, explanation and icon sprite straight into its text and
 * image fields, with no null or empty checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UINewKartuKebaikan : MonoBehaviour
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
            _explanation.text = explanation;
            _icon.sprite = icon;
        }
    }
}
