using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Data;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// One row of the parent-message inbox: the message's date and its text. Tapping it hands the
    /// message to the action given in Init.
    /// </summary>
    public class UIParentMessageItem : MonoBehaviour
    {
        [SerializeField]
        private Text _date;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Button _button;

        private void OnDestroy()
        {
            _date = null;
            _message = null;
            _button = null;
        }

        public void Init(ParentNewsData parentNews, UnityAction<ParentNewsData> OnClicked)
        {
            _date.text = parentNews.SubmitDate.ToString("dd/MM/yyyy");
            _message.text = parentNews.Message;
            UIUtility.SetButtonAction(_button, () =>
            {
                OnClicked(parentNews);
            });
        }
    }
}
