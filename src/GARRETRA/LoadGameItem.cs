/*
 * Holds references to one list row's name label and its load and delete buttons, assigned in the
 * Inspector and exposed through read-write properties so other code can fill the text and attach
 * click handlers. OnDestroy drops all three references when the row is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class LoadGameItem : MonoBehaviour
    {
        [SerializeField] private Text _nameText = null;
        [SerializeField] private Button _loadButton = null;
        [SerializeField] private Button _deleteButton = null;

        public Text NameText
        {
            get
            {
                return _nameText;
            }

            set
            {
                _nameText = value;
            }
        }

        public Button LoadButton
        {
            get
            {
                return _loadButton;
            }

            set
            {
                _loadButton = value;
            }
        }

        public Button DeleteButton
        {
            get
            {
                return _deleteButton;
            }

            set
            {
                _deleteButton = value;
            }
        }

        private void OnDestroy()
        {
            _nameText = null;
            _loadButton = null;
            _deleteButton = null;
        }
    }
}
