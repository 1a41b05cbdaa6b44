using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Data;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// One parent message in full, with its icon. Delete hands the message to the action given in Init
    /// and closes the popup, which destroys itself after its close animation.
    /// </summary>
    public class UIParentMessageDetail : MonoBehaviour
    {
        [SerializeField]
        private RawImage _icon;
        [SerializeField]
        private Text _date;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Button _deleteBtn;
        [SerializeField]
        private Button _closeBtn;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _icon = null;
            _date = null;
            _message = null;
            _deleteBtn = null;
            _closeBtn = null;
            _anim = null;
        }

        public void Init(ParentNewsData parentNews, UnityAction<ParentNewsData> OnDeleted)
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            UIUtility.SetButtonAction(_closeBtn, Close);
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
            if (_anim.IsOpen)
                return;

            _icon.texture = parentNews.Icon;
            _icon.gameObject.SetActive(parentNews.Icon != null);
            _date.text = parentNews.SubmitDate.ToString("dd/MM/yyyy");
            _message.text = parentNews.Message;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();
        }

        private void OnEventRaises(string eventKey)
        {
            if (eventKey == "Closed")
                Destroy(gameObject);
        }
    }
}
