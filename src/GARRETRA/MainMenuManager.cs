/*
 * The main menu runs its loading as a chain of event handlers. Each step subscribes to a manager's
 * success and failure events, starts the load, and unsubscribes both in whichever handler fires,
 * so a later load does not call back into this menu. OnLoadFailed is shared by the content, user
 * and child steps, and it detaches every handler of the user and child steps. _enabledAction is
 * false until the child has loaded and stays false after a failure, and it gates the play button.
 * The child picker, season list and episode world are made from prefabs under _UIHolder.
 */
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using GARRETRA.Data.PlayerProgress;
using GARRETRA.Experimental;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The main menu scene's script. When the scene opens it loads the content catalogue, then the
    /// user, then the child (the child picker asks which child plays when none is chosen yet), and
    /// closes the loading panel, starts the parent messages' sync and opens the announcements when
    /// they are due. The back key runs the top back action. The play button opens the season list,
    /// and a season opens its episode world. The other menus ask EnabledAction before they react
    /// to a tap.
    /// </summary>
    public class MainMenuManager : Singleton<MainMenuManager>
    {
        /// <summary>
        /// Resources path of the gate prefab; it is loaded and instantiated again on each
        /// ShowParentalGate call.
        /// </summary>
        private const string ParentalGatePath = "UI/UI Parental Gate";

        [SerializeField]
        private GameObject _mainMenuPanel;
        [SerializeField]
        private Button _playBtn;
        /// <summary>
        /// Parent of the picker, the season list, the episode world and the popups, which are
        /// attached with worldPositionStays set to false so they keep their prefab layout.
        /// </summary>
        [SerializeField]
        private RectTransform _UIHolder;

        [SerializeField]
        private UISelectChild _selectChildPrefab;
        [SerializeField]
        private UISelectSeason _selectSeasonPrefab;
        [SerializeField]
        private UISeasonItem _seasonItemPrefab;
        [SerializeField]
        private UIEpisodeWorld _episodeWorldPrefab;

        [SerializeField]
        private Sprite _seasonTitleBackground;
        [SerializeField]
        private Sprite _seasonNumberBackground;
        [SerializeField]
        private Sprite _trophySprite;

        /// <summary>
        /// Shared tap gate: false until the child has loaded and while the season list is open.
        /// Other menus read and set it through EnabledAction.
        /// </summary>
        private bool _enabledAction;
        private UISelectChild _selectChild;
        private UISelectSeason _selectSeason;
        private UIEpisodeWorld _episodeWorld;

        public bool EnabledAction { get { return _enabledAction; } set { _enabledAction = value; } }

        private void Start()
        {
            _enabledAction = false;
            HideMainMenu();
            _playBtn.SetButtonAction(OpenSelectSeason);

            Singleton<UIGeneral>.Instance.Loading.ShowLoadingPanel(false);
            // The handlers are attached before LoadArcs, so a completion raised during that call
            // is not missed.
            ContentDataManager.Instance.OnLoadArcsCompleted += OnContentLoaded;
            ContentDataManager.Instance.OnLoadArcsFailed += OnContentFailed;
            ContentDataManager.Instance.LoadArcs();
        }

        /// <summary>
        /// A back press runs the action on top of the back button stack (the top panel closes);
        /// ignored while a scene is loading.
        /// </summary>
        private void Update()
        {
            if (Singleton<UIGeneral>.Instance.Loading.IsLoading) return;
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // The action is peeked rather than popped, so the key press itself leaves the
                // stack unchanged.
                UnityAction action = HardButtonManager.Instance.PeekLastAction();
                if (action != null) action.Invoke();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _mainMenuPanel = null;
            _playBtn = null;
            _UIHolder = null;
            _selectChild = null;
            _selectSeason = null;
            _episodeWorld = null;
        }

        #region Loading
        private void OnContentLoaded()
        {
            // Both handlers are detached whichever one fires, so a later LoadArcs does not call
            // into this menu again.
            ContentDataManager.Instance.OnLoadArcsCompleted -= OnContentLoaded;
            ContentDataManager.Instance.OnLoadArcsFailed -= OnContentFailed;

            // The user and the child stay loaded across scenes; only what is missing is loaded.
            if (!PlayerDataManager.Instance.IsLogOn)
            {
                PlayerDataManager.Instance.OnLoadUserSuccess += OnUserLoaded;
                PlayerDataManager.Instance.OnLoadUserFailed += OnLoadFailed;
                PlayerDataManager.Instance.LoadUser();
            }
            else
            {
                // Called directly here, so its unsubscribes act on handlers that were never
                // attached, and removing an absent delegate does nothing.
                OnUserLoaded();
            }
        }

        private void OnContentFailed()
        {
            ContentDataManager.Instance.OnLoadArcsCompleted -= OnContentLoaded;
            ContentDataManager.Instance.OnLoadArcsFailed -= OnContentFailed;
            // The content failure carries no message of its own, so a fixed text is shown.
            OnLoadFailed("Error: 0");
        }

        private void OnUserLoaded()
        {
            PlayerDataManager.Instance.OnLoadUserSuccess -= OnUserLoaded;
            PlayerDataManager.Instance.OnLoadUserFailed -= OnLoadFailed;

            // There are three cases: the child was already loaded in an earlier scene, a child was
            // picked before and its index is read from the ChildIndex pref, or no child has been
            // picked yet.
            if (PlayerDataManager.Instance.IsChildDataInitialized)
            {
                OnChildLoaded();
            }
            else if (PlayerDataManager.Instance.HasChildSelected)
            {
                LoadChild(PlayerPrefs.GetInt("ChildIndex"));
            }
            else
            {
                // The loading panel is closed so the picker can be used; LoadChild is given as its
                // callback and is passed the index of the picked child.
                Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
                _selectChild = Instantiate(_selectChildPrefab);
                _selectChild.transform.SetParent(_UIHolder, false);
                _selectChild.Init();
                _selectChild.Open(PlayerDataManager.Instance.Parent.Childs, LoadChild);
            }
        }

        private void LoadChild(int index)
        {
            // The picker exists only on the no-child path; on the saved-index path _selectChild is
            // null and this step is skipped.
            if (_selectChild != null)
            {
                _selectChild.Close();
                _selectChild = null;
            }
            PlayerDataManager.Instance.OnLoadChildSuccess += OnChildLoaded;
            PlayerDataManager.Instance.OnLoadChildFailed += OnLoadFailed;
            PlayerDataManager.Instance.LoadChild(index);
        }

        private void OnChildLoaded()
        {
            // Detached here as well because OnUserLoaded also calls this directly when the child
            // was already loaded.
            PlayerDataManager.Instance.OnLoadChildSuccess -= OnChildLoaded;
            PlayerDataManager.Instance.OnLoadChildFailed -= OnLoadFailed;

            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
            ShowMainMenu();
            // Taps are accepted only from this point, once the menu is visible.
            _enabledAction = true;
            // The unlocked-season popup is prepared before the announcements are checked.
            CheckUnlockedSeasonInfo();
            ParentMessageManager.Instance.StartSync();
            AnnouncementCenterManager.Instance.Init();
            if (AnnouncementCenterManager.Instance.IsShowAnnouncementAgain)
                AnnouncementCenterManager.Instance.OpenUIAnnouncementCenterPopup(null, null);
        }

        private void OnLoadFailed(string error)
        {
            // Detaches the handlers of both the user and child steps whichever one failed; the
            // menu stays hidden and _enabledAction stays false.
            PlayerDataManager.Instance.OnLoadUserSuccess -= OnUserLoaded;
            PlayerDataManager.Instance.OnLoadUserFailed -= OnLoadFailed;
            PlayerDataManager.Instance.OnLoadChildSuccess -= OnChildLoaded;
            PlayerDataManager.Instance.OnLoadChildFailed -= OnLoadFailed;

            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
            UIErrorMessage.Instance.Open(error);
        }
        #endregion

        #region Main Menu
        public void ShowMainMenu()
        {
            _mainMenuPanel.SetActive(true);
        }

        public void HideMainMenu()
        {
            _mainMenuPanel.SetActive(false);
        }

        /// <summary>
        /// Announces the seasons the parent has newly unlocked, once: the queue is emptied and the
        /// server is told they were read.
        /// </summary>
        public void CheckUnlockedSeasonInfo()
        {
            // Dequeued in place, so the parent's queue ends up empty even when an id has no
            // matching season.
            Queue<string> unlockedSeasons = PlayerDataManager.Instance.Parent.UnlockedSeasons;
            if (unlockedSeasons.Count == 0) return;

            List<string> titles = new List<string>();
            while (unlockedSeasons.Count > 0)
            {
                // Ids with no season are dropped. If none match, no popup is shown, but the
                // seasons are still saved as read.
                SeasonData season = ContentDataManager.Instance.GetSeasons(unlockedSeasons.Dequeue());
                if (season != null) titles.Add(season.Title);
            }
            PlayerDataManager.Instance.SaveUnlockedSeasonsRead();

            if (titles.Count > 0)
                UIUtility.ShowSelamatMeriahPopup(_UIHolder, string.Format("Selamat! {0} sudah terbuka.", string.Join(", ", titles.ToArray())));
        }

        /// <summary>
        /// A new parental gate under the parent, open; the caller listens to its OnCorrectAnswer.
        /// </summary>
        public static UIParentalGate ShowParentalGate(Transform parent)
        {
            // Each call makes a new gate, and that gate is returned to the caller.
            UIParentalGate gate = Instantiate(Resources.Load<UIParentalGate>(ParentalGatePath));
            gate.transform.SetParent(parent, false);
            gate.Init();
            gate.Open();
            return gate;
        }
        #endregion

        #region Seasons And Episodes
        /// <summary>
        /// Regular seasons are numbered from 1, special ones from 101 (shown as SP1...).
        /// </summary>
        private void OpenSelectSeason()
        {
            if (!_enabledAction) return;
            // Cleared at once so a second tap before the list opens cannot build a second list;
            // OnSelectSeasonClosed sets it back.
            _enabledAction = false;

            _selectSeason = Instantiate(_selectSeasonPrefab);
            _selectSeason.transform.SetParent(_UIHolder, false);
            _selectSeason.Init();
            _selectSeason.OnClosed = OnSelectSeasonClosed;

            // Example: seasons in the order regular, special, regular are numbered 1, 101 and 2,
            // because each counter is incremented before it is used.
            int number = 0, specialNumber = 100;
            foreach (SeasonData season in ContentDataManager.Instance.Seasons)
            {
                bool isLock = !season.AllowAccess;
                // Copied into locals so that each item's callback keeps its own season and lock
                // state.
                SeasonData selected = season;
                UISeasonItem item = Instantiate(_seasonItemPrefab);
                // A locked season is drawn grey, and a tap on it shows an info popup instead of
                // opening the episode world.
                item.Init(season.Title, season.SpecialEvent ? ++specialNumber : ++number,
                    ContentDataManager.Instance.GetSeasonIcon(season), _seasonTitleBackground, _seasonNumberBackground,
                    isLock, isLock ? Color.gray : Color.white, Color.white,
                    () => { if (isLock) UIUtility.ShowInfoPopup(_UIHolder, "Musim ini belum terbuka."); else OpenEpisodeWorld(selected); });
                _selectSeason.AddItem(item.transform, season.SpecialEvent);
            }

            // The menu is hidden while the list is open; OnSelectSeasonClosed shows it again.
            HideMainMenu();
            _selectSeason.Open();
        }

        private void OnSelectSeasonClosed()
        {
            _selectSeason = null;
            ShowMainMenu();
            _enabledAction = true;
        }

        /// <summary>
        /// Fills the world's episode items, in order, with the season's episodes: number, whether
        /// the child may open it and its collected achievements. The next-season button shows only
        /// when there is a next season.
        /// </summary>
        private void OpenEpisodeWorld(SeasonData season)
        {
            // Any open world is destroyed first, so the next-season button replaces the shown
            // world instead of stacking a second one on top.
            CloseEpisodeWorld();
            _episodeWorld = Instantiate(_episodeWorldPrefab);
            _episodeWorld.transform.SetParent(_UIHolder, false);
            _episodeWorld.SetCloseUIButton(CloseEpisodeWorld);

            SeasonData nextSeason = ContentDataManager.Instance.GetNextSeason(season);
            // Hidden when there is no next season or it is locked, so the callback set below is
            // reached only with an open season.
            _episodeWorld.NextSeasonButton.gameObject.SetActive(nextSeason != null && nextSeason.AllowAccess);
            _episodeWorld.SetNextSeasonButton(() => OpenEpisodeWorld(nextSeason));

            PlayerData child = PlayerDataManager.Instance.Parent.PlayingChild;
            // One running index over all arcs: items are filled in order, arc by arc, and episodes
            // beyond the prefab's item count get no item.
            int itemIndex = 0;
            foreach (ArcData arc in ContentDataManager.Instance.GetArcs(season))
            {
                // A null arc is skipped without using up an item.
                if (arc == null) continue;
                ArcProgress arcProgress = child.GetArcProgress(arc.MongoId);
                foreach (EpisodeData episode in arc.Episodes)
                {
                    // This breaks only the episode loop; each later arc hits the same check at
                    // once, so no item is reused.
                    if (itemIndex >= _episodeWorld.UIEpisodeItems.Length) break;
                    UIEpisodeItem item = _episodeWorld.UIEpisodeItems[itemIndex++];
                    // An arc or episode with no progress record counts as locked.
                    EpisodeProgress progress = arcProgress == null ? null : arcProgress.GetEpisodeProgress(episode.EpisodeId);
                    bool isOpen = progress != null && !progress.IsLock;

                    item.SetNumber(episode.EpisodeNumber);
                    item.SetButtonView(isOpen, null, isOpen ? Color.white : Color.gray, isOpen);
                    // A locked episode shows zero achievements, and progress is read only when the
                    // episode is open, so a null progress is never read.
                    item.SetStar(isOpen, isOpen ? progress.TotalCollectedAchievement : 0, _trophySprite);
                    item.SetOpenAchievementAction(() => Singleton<UIGeneral>.Instance.Achievement.OpenPanel());
                    // Maps each shown episode to its item in the newly made world.
                    _episodeWorld.UIEpisodeDict.Add(episode, item);
                }
            }
        }

        private void CloseEpisodeWorld()
        {
            // Does nothing when no world is open, as on the first call from OpenEpisodeWorld.
            if (_episodeWorld == null) return;
            Destroy(_episodeWorld.gameObject);
            _episodeWorld = null;
        }
        #endregion
    }
}
