/*
 * A singleton that runs the announcement popup for the playing child. Init reads a per-child date
 * from PlayerPrefs to decide whether announcements should show again.
 * OpenUIAnnouncementCenterPopup builds the popup and wires its tab buttons, its "don't show again"
 * toggle and its close callback. SelectTab updates tab visuals and visible content and reports the
 * tab to analytics. _isShowAnnouncementAgain is set by Init, changed by the toggle and saved as a
 * date when the popup closes. That saved date is the value Init compares on the next check.
 */
using System;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using GARRETRA.StoryBook;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GARRETRA
{
    public class AnnouncementCenterManager : Singleton<AnnouncementCenterManager>
    {
        /// <summary>
        /// Inspector-configured tab data. Content holds a downloaded texture at runtime and is
        /// freed by ClearContent.
        /// </summary>
        [Serializable]
        public class Tab
        {
            [SerializeField] string _title;
            [SerializeField] string _url;
            [SerializeField] int _order;
            Texture2D _content;

            public string Title
            {
                get
                {
                    return _title;
                }
            }

            public string Url
            {
                get
                {
                    return _url;
                }
            }

            public int Order
            {
                get
                {
                    return _order;
                }
            }

            public Texture2D Content
            {
                get
                {
                    return _content;
                }
                set
                {
                    _content = value;
                }
            }
        }

        [SerializeField] UIAnnouncementCenterPopup _UIAnnouncementCenterPopupPrefab;
        [SerializeField] Sprite _tabOnSprite;
        [SerializeField] Sprite _tabOffSprite;
        [SerializeField] Color _titleTabOnTextColor;
        [SerializeField] Color _titleTabOffTextColor;
        [SerializeField] GameObject _loadingPrefab;
        [SerializeField] RectTransform _UIHolder;
        [SerializeField] Tab[] _tabs;

        /// <summary>
        /// Compared against completed downloads so that only the tab on screen gets its texture
        /// shown and its loading indicator removed.
        /// </summary>
        int _currentTabIndex;
        Texture2D[] _tabContents;
        UIAnnouncementCenterPopup _UIAnnouncementCenterPopup;
        GameObject _loading;
        bool _isShowAnnouncementAgain;

        public bool IsShowAnnouncementAgain
        {
            get
            {
                return _isShowAnnouncementAgain;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            InitTabOrder();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _UIAnnouncementCenterPopupPrefab = null;
            _tabOnSprite = null;
            _tabOffSprite = null;
            _loadingPrefab = null;
            _UIHolder = null;
            _tabs = null;
            _UIAnnouncementCenterPopup = null;
            _loading = null;
        }

        /// <summary>
        /// Requires PlayerDataManager to have a playing child. With no stored key, the announcement
        /// shows.
        /// </summary>
        public void Init()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id)))
            {
                _isShowAnnouncementAgain = true;
                return;
            }

            string lastShowDateString = PlayerPrefs.GetString(PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id), string.Empty);

            // An empty stored string is replaced by the default DateTime, the minimum value, which
            // Convert can parse below.
            if (string.IsNullOrEmpty(lastShowDateString))
            {
                System.DateTime date = new System.DateTime();
                PlayerPrefs.SetString(PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id), date.ToString());
                PlayerPrefs.Save();
            }

            // Parses the string written by DateTime.ToString, so both the write and the read use
            // the current culture's format.
            var lastShowDate = System.Convert.ToDateTime(PlayerPrefs.GetString(PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id)));

            var currentDate = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.CurrentDate;
            // Dropping the time of day makes the comparison day-based. A stored minimum date makes
            // any real date later, so the popup shows. A stored date equal to today gives 0, so it
            // stays hidden until the day changes.
            currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0);
            var result = System.DateTime.Compare(currentDate, lastShowDate);

            _isShowAnnouncementAgain = result > 0;
        }

        /// <summary>
        /// Reorders _tabs so that each tab sits at the index given by its Order. Orders must be
        /// distinct and within 0 to Length-1: a duplicate overwrites a slot and leaves another
        /// null, and an out-of-range Order throws.
        /// </summary>
        void InitTabOrder()
        {
            Tab[] tabs = new Tab[_tabs.Length];
            for (int i = 0; i < _tabs.Length; i++)
            {
                Tab v = _tabs[i];

                tabs[v.Order] = v;
            }

            _tabs = tabs;
        }

        /// <summary>
        /// Init is called on the popup before InitTitleText reads its TabButtons, and SelectTab(0)
        /// runs last so the popup opens on the first tab.
        /// </summary>
        public void OpenUIAnnouncementCenterPopup(UnityAction OnOpened, UnityAction OnClosed)
        {
            _UIAnnouncementCenterPopup = Instantiate<UIAnnouncementCenterPopup>(_UIAnnouncementCenterPopupPrefab);
            _UIAnnouncementCenterPopup.transform.SetParent(_UIHolder, false);
            _UIAnnouncementCenterPopup.Init();
            InitTitleText();
            _UIAnnouncementCenterPopup.OnOpened = OnOpened;
            // The preference is saved before the caller's OnClosed runs.
            _UIAnnouncementCenterPopup.OnClosed = delegate ()
            {
                OnUIAnnouncementCenterClosed();
                OnClosed?.Invoke();
            };
            // The toggle means "don't show again", so it is the inverse of
            // _isShowAnnouncementAgain.
            _UIAnnouncementCenterPopup.SetInitialToggleValue(_isShowAnnouncementAgain == false);
            _UIAnnouncementCenterPopup.SetTabButtonActions(SelectTab);
            _UIAnnouncementCenterPopup.SetTampilkanPopupAgainToggleAction(SetShowAnnouncementAgain);
            _UIAnnouncementCenterPopup.Open();
            SelectTab(0);
        }

        void InitTitleText()
        {
            // Bounded by both arrays, so extra tabs or extra buttons are simply left without a
            // title.
            for (int i = 0; i < _tabs.Length && i < _UIAnnouncementCenterPopup.TabButtons.Length; i++)
            {
                _UIAnnouncementCenterPopup.TabButtons[i].GetComponentInChildren<Text>().text = _tabs[i].Title;
            }
        }

        public void SelectTab(int index)
        {
            _currentTabIndex = index;
            _UIAnnouncementCenterPopup.SwitchAnnouncementButton(index);
            UpdateTabViews(index);
            UpdateContent(index);

            // Analytics names are tied to fixed indices after ordering; any index above 3 is
            // reported as "Any".
            switch(index)
            {
                case 0:
                    Singleton<AnalyticsManager>.Instance.ClickTab("Pengumuman");
                    break;
                case 1:
                    Singleton<AnalyticsManager>.Instance.ClickTab("AlBattani");
                    break;
                case 2:
                    Singleton<AnalyticsManager>.Instance.ClickTab("AlShifa");
                    break;
                case 3:
                    Singleton<AnalyticsManager>.Instance.ClickTab("ArRazi");
                    break;
                default:
                    Singleton<AnalyticsManager>.Instance.ClickTab("Any");
                    break;
            }
        }

        void UpdateTabViews(int index)
        {
            for (int i = 0; i < _UIAnnouncementCenterPopup.TabButtons.Length; i++)
            {
                if (index == i)
                {
                    _UIAnnouncementCenterPopup.TabButtons[i].image.sprite = _tabOnSprite;
                    _UIAnnouncementCenterPopup.TabButtons[i].GetComponentInChildren<Text>().color = _titleTabOnTextColor;
                }
                else
                {
                    _UIAnnouncementCenterPopup.TabButtons[i].image.sprite = _tabOffSprite;
                    _UIAnnouncementCenterPopup.TabButtons[i].GetComponentInChildren<Text>().color = _titleTabOffTextColor;
                }
            }
        }

        void UpdateContent(int index)
        {
            // An index beyond the available images leaves every image as it was. Otherwise only
            // the image at index is active, and null entries are skipped.
            if (index < _UIAnnouncementCenterPopup.AnnouncementImages.Length)
            {
                for (int i = 0; i < _UIAnnouncementCenterPopup.AnnouncementImages.Length; i++)
                {
                    if (_UIAnnouncementCenterPopup.AnnouncementImages[i] != null)
                    {
                        _UIAnnouncementCenterPopup.AnnouncementImages[i].gameObject.SetActive(i == index);
                    }

                }
            }
        }

        /// <summary>
        /// Creates at most one loading indicator, tinted with the active-tab text color and placed
        /// inside the popup's loading holder.
        /// </summary>
        void SpawnLoading()
        {
            if (_loading == null)
            {
                _loading = Instantiate(_loadingPrefab);
                _loading.GetComponentInChildren<Image>().color = _titleTabOnTextColor;
                _loading.transform.SetParent(_UIAnnouncementCenterPopup.PengumumanLoadingHolder, false);
            }
        }

        /// <summary>
        /// Receives the toggle value, which means "don't show", and inverts it.
        /// </summary>
        public void SetShowAnnouncementAgain(bool show)
        {
            _isShowAnnouncementAgain = show == false;
        }

        /// <summary>
        /// Stores the texture on the tab whenever the popup exists, so tabs that are not on screen
        /// keep their content. Only the current tab displays it and resets the scroll.
        /// </summary>
        void OnDownloadContentCompleted(int index, Texture2D texture)
        {
            if (_UIAnnouncementCenterPopup != null)
            {
                Tab tab = _tabs[index];
                tab.Content = texture;
                if (index == _currentTabIndex)
                {
                    _UIAnnouncementCenterPopup.SetPengumumanImageTexture(texture);
                    _UIAnnouncementCenterPopup.ResetScroll();
                }
            }

            // Runs even if the popup is gone, so the loading indicator is still removed for the
            // current tab.
            if (index == _currentTabIndex)
            {
                Destroy(_loading);
                _loading = null;
            }
        }

        /// <summary>
        /// Destroys the downloaded textures and clears each tab's reference.
        /// </summary>
        void ClearContent()
        {
            for (int i = 0; i < _tabs.Length; i++)
            {
                Tab tab = _tabs[i];
                if (tab.Content != null)
                {
                    Destroy(tab.Content);
                    tab.Content = null;
                }
            }
        }

        void OnUIAnnouncementCenterClosed()
        {
            Debug.LogFormat("tampilkan pengumuman lagi : {0}", _isShowAnnouncementAgain);
            System.DateTime currentDate = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.CurrentDate;
            currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0);

            // Showing again stores the minimum date, so the next Init compares as later and shows.
            // Otherwise today's midnight is stored, which hides the popup until the date advances.
            DateTime newDateTime = _isShowAnnouncementAgain ? new DateTime() : currentDate;
            PlayerPrefs.SetString(PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id), newDateTime.ToString());
            PlayerPrefs.Save();
        }
    }
}
