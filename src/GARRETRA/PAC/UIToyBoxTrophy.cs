/*
 * Adds an "amount / max" label to the base trophy, so 3 and 10 give "3 / 10", and then sets the
 * icon from completion.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIToyBoxTrophy : UITrophy
    {
        [SerializeField]
        private Text _text;
        private void OnDestroy()
        {
            _text = null;
        }

        public void InitView(int amount, int max, bool completed)
        {
            if (_text != null)
            {
                _text.text = string.Format("{0} / {1}", amount, max);
            }
            InitView(completed);
        }

    }
}
