using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Data;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// One parent message in full, with its icon. Delete hands the message to the action given in Init
    /// and closes the popup.
    /// </summary>
    public class UIParentMessageDetail : UIPopup
    {
        [SerializeField]
        private RawImage _icon;
        [SerializeField]
        private Text _date;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Button _deleteBtn;

        public void Init(ParentNewsData parentNews, UnityAction<ParentNewsData> OnDeleted)
        {
            Init();
            UIUtility.SetButtonAction(_deleteBtn, () =>
            {
                Close();
                OnDeleted(parentNews);
            });
        }

        /// <summary>
        /// A message whose icon did not download shows without one.
        /// </summary>
        public void Open(ParentNewsData parentNews)
        {
            _icon.texture = parentNews.Icon;
            _icon.gameObject.SetActive(parentNews.Icon != null);
            _date.text = parentNews.SubmitDate.ToString("dd/MM/yyyy");
            _message.text = parentNews.Message;
            Open();
        }
    }
}
