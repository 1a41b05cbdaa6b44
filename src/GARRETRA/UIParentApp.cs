using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// The parent app popup: the playing child's name and the parent's email, tabs that each show their
    /// own panel, and the buttons whose actions the parent menu sets.
    /// </summary>
    public class UIParentApp : UIPopup
    {
        [Serializable]
        public class Tab
        {
            [SerializeField]
            private Button _tabButton;
            [SerializeField]
            private GameObject _content;

            public Button TabButton { get { return _tabButton; } }
            public GameObject Content { get { return _content; } }
        }

        [SerializeField]
        private Tab[] _tabs;
        [SerializeField]
        private Text _childName;
        [SerializeField]
        private Text _email;

        [Header("Buttons")]
        [SerializeField]
        private Button _pengumumanBtn;
        [SerializeField]
        private Button _downloadPASBtn;
        [SerializeField]
        private Button _logoutBtn;
        [SerializeField]
        private Button _petunjukInstalasiBtn;
        [SerializeField]
        private Button _pengaduanEmailBtn;
        [SerializeField]
        private Button _pengaduanWABtn;
        [SerializeField]
        private Button _inputVoucherBtn;
        [SerializeField]
        private Button _infoPenjualanBtn;
        [SerializeField]
        private Button _IAPOneBtn;

        public Tab[] Tabs { get { return _tabs; } }

        private void Awake()
        {
            Init();
        }

        public void Open(string childName, string email)
        {
            _childName.text = childName;
            _email.text = email;
            Open();
        }

        /// <summary>
        /// Shows the panel of the tab at index and hides the others; the open tab's button is not
        /// interactable.
        /// </summary>
        public void OpenTab(int index)
        {
            for (int i = 0; i < _tabs.Length; i++)
            {
                _tabs[i].Content.SetActive(i == index);
                _tabs[i].TabButton.interactable = i != index;
            }
        }

        public void SetPengumumanButtonAction(UnityAction action) { UIUtility.SetButtonAction(_pengumumanBtn, action); }
        public void SetDownloadPASButtonAction(UnityAction action) { UIUtility.SetButtonAction(_downloadPASBtn, action); }
        public void SetLogoutButtonAction(UnityAction action) { UIUtility.SetButtonAction(_logoutBtn, action); }
        public void SetPetunjukInstalasiAction(UnityAction action) { UIUtility.SetButtonAction(_petunjukInstalasiBtn, action); }
        public void SetPengaduanEmailAction(UnityAction action) { UIUtility.SetButtonAction(_pengaduanEmailBtn, action); }
        public void SetPengaduanWAAction(UnityAction action) { UIUtility.SetButtonAction(_pengaduanWABtn, action); }
        public void SetInputVoucherAction(UnityAction action) { UIUtility.SetButtonAction(_inputVoucherBtn, action); }
        public void SetInfoPenjualanButtonAction(UnityAction action) { UIUtility.SetButtonAction(_infoPenjualanBtn, action); }

        /// <summary>
        /// There is no in-app store on this platform, so the in-app purchase button is hidden.
        /// </summary>
        public void SetIAPOneButtonAction()
        {
            _IAPOneBtn.gameObject.SetActive(false);
        }
    }
}
