/*
 * Shows a trophy title by writing the given string into a single text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UITextGetTrophy : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        private void OnDestroy()
        {
            _title = null;
        }

        public void InitView(string title)
        {
            _title.text = title;
        }
    }
}
