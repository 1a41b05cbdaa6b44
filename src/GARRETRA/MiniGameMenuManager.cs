/*
 * Builds and runs the mini-game menu, fills each item's icon and lock state, and launches a chosen
 * mini-game. Opening the menu creates it from a prefab, wires its close handler and category
 * slider, then creates one item for each mini-game in the content list. Icons load one entry at a
 * time from a queue: an online entry downloads a UI asset bundle, and that download's completion
 * or failure callback moves on to the next entry, while an offline entry takes its icon from
 * marketing data and moves on at once. Player progress then sets each item's lock state, stars,
 * list order and info-button message, and picks the first mini-game. Tapping an item opens a
 * download panel, plays an animation, stores the chosen game in GameData and loads its scene;
 * closing that panel cancels the attempt through a flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core;
using LansaRen.Core.Base;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.AssetBundleSystem;
using GARRETRA.MarketingTool;
using GARRETRA.Utility;
using GARRETRA.Data;
using GARRETRA.Data.PlayerProgress;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public class MiniGameMenuManager : Singleton<MiniGameMenuManager>
    {
        [SerializeField]
        private RectTransform _UIHolder;
        /// <summary>
        /// Indexed directly by star state, so it needs an entry for every StarState value that
        /// player progress can hold; InitUI always uses index 0.
        /// </summary>
        [SerializeField]
        private Sprite[] _miniGameStars;
        [SerializeField]
        private Color _miniGameBorderColorForFree;
        [SerializeField]
        private Color _miniGameBorderColorForPremium;

        /// <summary>
        /// Mini-games whose icons are still to load, in content order; LoadMiniGamesUI takes one
        /// entry per call.
        /// </summary>
        private Queue<MiniGameData> _needLoadedMiniGameUI = new Queue<MiniGameData>();
        /// <summary>
        /// Keyed by MongoId and filled in InitUI. It is cleared when the menu closes so that the
        /// next open can add the same keys again.
        /// </summary>
        private Dictionary<string, UIMiniGameItem> _UIMiniGames = new Dictionary<string, UIMiniGameItem>();
        /// <summary>
        /// Asset bundle names with an icon download in flight, so the same bundle is not requested
        /// twice; a name is removed when its download completes or fails.
        /// </summary>
        private HashSet<string> _currentDownloadedMiniGameUI = new HashSet<string>();

        private UIMiniGameMenu _UIMiniGameMenu;
        private UIMiniGameItem _firstMiniGame;
        private UIConfirm _UIConfirmSendUnlockArcRequest;
        /// <summary>
        /// Set by CancelRequest and reset by each LoadMiniGame call; the launch and failure
        /// handlers do nothing while it is true.
        /// </summary>
        private bool _ignoreResultRequest;
        /// <summary>
        /// Mini-games whose icon step has finished, either from a completed bundle or from the
        /// offline path.
        /// </summary>
        private List<MiniGameData> _loadedAssetBundleMiniGameList = new List<MiniGameData>();

        public UIMiniGameMenu UIMiniGameMenu { get { return _UIMiniGameMenu; } }
        public Dictionary<string, UIMiniGameItem> UIMiniGameDict { get { return _UIMiniGames; } }
        public UIMiniGameItem FirstMiniGame { get { return _firstMiniGame; } }

        private IEnumerator DownloadCoroutine;
        /// <summary>
        /// Holds only the latest icon download, because each new download overwrites it;
        /// UnloadMiniGameUI can stop only that one.
        /// </summary>
        private IEnumerator DownloadUICoroutine;

        public UnityAction OnOpened;
        public UnityAction OnClosed;

        protected override void Awake()
        {
            base.Awake();
        }

        private void Update()
        {
            // Scrolling follows EnabledAction every frame, so the slider stays frozen while
            // main-menu actions are off, for example during the two-second launch wait.
            if (_UIMiniGameMenu != null) _UIMiniGameMenu.MiniGameItemSlider.SetEnabledScroll(MainMenuManager.Instance.EnabledAction);
        }

        protected override void OnDestroy()
        {
            // References are dropped after the base teardown so that the destroyed object keeps
            // nothing alive.
            base.OnDestroy();
            _UIHolder = null;
            _miniGameStars = null;
            _needLoadedMiniGameUI = null;
            _UIMiniGames = null;
            _currentDownloadedMiniGameUI = null;
            _UIMiniGameMenu = null;
            _firstMiniGame = null;
            _UIConfirmSendUnlockArcRequest = null;
            _loadedAssetBundleMiniGameList = null;
        }

        public void OpenUIMiniGame()
        {
            AnalyticsManager.Instance.CurrentPage("MiniGames");
            // The loaded prefab reference is then replaced by its instance, so later calls act on
            // the scene copy. Each open creates a new menu.
            _UIMiniGameMenu = Resources.Load<UIMiniGameMenu>("UI/UI Mini Game Menu");
            _UIMiniGameMenu = GameObject.Instantiate(_UIMiniGameMenu);
            _UIMiniGameMenu.Init();
            // OnClosed is invoked without a null check, so a caller must assign it before opening
            // the menu.
            _UIMiniGameMenu.OnClosed = () =>
            {
                OnClosed();
                CloseUIMiniGameMenu();
            };
            _UIMiniGameMenu.OnOpened = OnOpened;
            // Passing false keeps the prefab's local layout rather than its world position under
            // the holder.
            _UIMiniGameMenu.transform.SetParent(_UIHolder.transform, false);
            // Position in this array matches the index passed to SetCategory, which selects that
            // entry in the category viewer. The index and the category string must stay paired,
            // and "Semua" is the show-all value that InitUI selects at index 9.
            _UIMiniGameMenu.MiniGameItemSlider.Init(new UnityAction[]
            {
                () => { SetCategory(0, "Asma Allah"); }, // Asmaul Husna Act
                () => { SetCategory(1, "Doa Harian"); }, // Doa Harian Act
                () => { SetCategory(2, "Hijaiyah"); }, // Hijaiyah Act
                () => { SetCategory(3, "Ibadahku"); }, // Ibadahku Act
                () => { SetCategory(4, "Kecermatan"); }, // Kecermatan Act
                () => { SetCategory(5, "Mandiri"); }, // Mandiri Act
                () => { SetCategory(6, "Nabiku"); }, // Nabiku Act
                () => { SetCategory(7, "Quran"); }, // Quran Act
                () => { SetCategory(8, "Terampil"); }, // Terampil Act
                () => { SetCategory(9, "Semua"); }, // All Act
                () => { SetCategory(10, "Akhlak"); } // Akhlak Act
            });

            // Items must exist and be ordered before the menu is shown.
            InitUI();
            _UIMiniGameMenu.Open();
        }

        private void CloseUIMiniGameMenu()
        {
            // While actions are disabled the items are kept; the launch path in
            // OnLoadMiniGameSuccess does its own unload.
            if (!MainMenuManager.Instance.EnabledAction) return;
            UnloadMiniGameUI();
            _UIMiniGames.Clear();
        }

        /// <summary>
        /// Two passes set the list order. The first pass walks arcs, episodes and mini-games in
        /// player order. Each item with grinding progress gets its lock state and stars, and it is
        /// added to the list only when unlocked. A mini-game found in a locked arc and later in an
        /// unlocked one is first marked inaccessible, then made accessible and added, and
        /// currentMiniGameActive stops any later repeat. The second pass adds every remaining item
        /// after these.
        /// </summary>
        private void SetMiniGamesOrder() // untuk setting active, order, dan data mini game
        {
            HashSet<string> currentMiniGameActive = new HashSet<string>();
            Dictionary<UIMiniGameItem, ArcProgress> UIDataDict = new Dictionary<UIMiniGameItem, ArcProgress>();
            foreach (var item in PlayerDataManager.Instance.Parent.PlayingChild.ArcsDict)
            {
                foreach (var episode in item.Value.EpisodesDict)
                {
                    for (int i = 0; i < episode.Value.MiniGames.Length; i++)
                    {
                        if (_UIMiniGames.ContainsKey(episode.Value.MiniGames[i].MongoId)
                            && PlayerDataManager.Instance.Parent.PlayingChild.MiniGameGrindingDict.ContainsKey(episode.Value.MiniGames[i].MongoId)
                            && !currentMiniGameActive.Contains(episode.Value.MiniGames[i].MongoId))
                        {
                            // An arc counts as locked when the arc itself or its first episode is
                            // locked.
                            bool isArcLock = item.Value.IsLock || item.Value.GetEpisodeProgress(0).IsLock;

                            MiniGameGrindingProgress miniGameGrindingProgress = PlayerDataManager.Instance.Parent.PlayingChild.MiniGameGrindingDict[episode.Value.MiniGames[i].MongoId];
                            UIMiniGameItem UIMiniGame = _UIMiniGames[episode.Value.MiniGames[i].MongoId];
                            UIMiniGame.SetAccessibleState(!isArcLock);
                            SetMiniGameStar(UIMiniGame, miniGameGrindingProgress.StarState);
                            UIMiniGame.SetStar(miniGameGrindingProgress.GrindingStar, false);
                            if (!isArcLock)
                            {
                                currentMiniGameActive.Add(episode.Value.MiniGames[i].MongoId);
                                _UIMiniGameMenu.AddItem(UIMiniGame.transform as RectTransform);
                                Debug.LogFormat("Unlock {0}", episode.Value.MiniGames[i].MongoId);
                            }
                        }

                        // Remembers the first arc in which each item appears; the second pass uses
                        // it to choose the info message.
                        if (_UIMiniGames.ContainsKey(episode.Value.MiniGames[i].MongoId) && !UIDataDict.ContainsKey(_UIMiniGames[episode.Value.MiniGames[i].MongoId]))
                        {
                            UIDataDict.Add(_UIMiniGames[episode.Value.MiniGames[i].MongoId], item.Value);
                        }
                    }
                }
            }

            // Every item not added as unlocked is added here, after the unlocked ones, and its
            // info button explains how to unlock it.
            foreach (var item in _UIMiniGames)
            {
                if (!currentMiniGameActive.Contains(item.Key))
                {
                    _UIMiniGameMenu.AddItem(item.Value.transform as RectTransform);
                    MiniGameData miniGameData = ContentDataManager.Instance.GetMiniGame(item.Key);
                    if (miniGameData != null)
                    {
                        ArcProgress arcProgress;
                        UIDataDict.TryGetValue(item.Value, out arcProgress);
                        // If the item's first arc is locked, the message asks for a season
                        // purchase; otherwise, including when no arc was found, it asks the player
                        // to play that season.
                        if (arcProgress != null && arcProgress.IsLock)
                        {
                            item.Value.SetInfoButtonAction(GenerateHowToUnlockMiniGamePopup(miniGameData.SeasonTitle));
                        }
                        else
                        {
                            item.Value.SetInfoButtonAction(GenerateHowToUnlockMiniGamePopup(miniGameData.SeasonTitle, miniGameData.ArcNumber));
                        }
                    }
                    else
                    {
                        // Used when the content lookup finds no data for this MongoId.
                        item.Value.SetInfoButtonAction(GenerateHowToUnlockMiniGamePopup("N/A", -1));
                    }
                }
            }

            // With everything unlocked, the first mini-game of the first episode of arc 0 is used.
            // This throws if any of those lists is empty or that id has no item.
            if (PlayerDataManager.Instance.Parent.UnlockAllMiniGames)
            {
                ArcData arcData = ContentDataManager.Instance.Arcs[0];
                EpisodeData episodeData = arcData.Episodes[0];
                _firstMiniGame = _UIMiniGames[episodeData.MiniGames[0]];
                Debug.LogFormat("first mini game, get from episode : {0}, mini game : {1}", episodeData.Id, episodeData.MiniGames[0]);
            }
            else
            {
                // Otherwise the first unlocked arc in content order is used. If no arc is
                // unlocked, _firstMiniGame keeps whatever value it held before.
                for (int i = 0; i < ContentDataManager.Instance.Arcs.Count; i++)
                {
                    ArcProgress currentArcChild = PlayerDataManager.Instance.Parent.PlayingChild.GetArcProgress(ContentDataManager.Instance.Arcs[i].MongoId);
                    if (currentArcChild != null && !currentArcChild.IsLock)
                    {
                        _firstMiniGame = _UIMiniGames[ContentDataManager.Instance.Arcs[i].Episodes[0].MiniGames[0]];
                        Debug.LogFormat("first mini game, get from episode : {0}, mini game : {1}", ContentDataManager.Instance.Arcs[i].Episodes[0].Id, ContentDataManager.Instance.Arcs[i].Episodes[0].MiniGames[0]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the info action for a locked arc: the popup names the season that must be bought.
        /// </summary>
        private UnityAction GenerateHowToUnlockMiniGamePopup(string seasonTitle)
        {
            return () =>
            {
                ShowPopupInfo(string.Format("Mini Game ini hanya bisa diakses setelah pembelian {0}", seasonTitle));
            };
        }

        /// <summary>
        /// Builds the info action for a reachable arc: the popup tells the player to play the named
        /// season.
        /// </summary>
        private UnityAction GenerateHowToUnlockMiniGamePopup(string seasonTitle, int arcNumber)
        {
            return () =>
            {
                ShowPopupInfo(string.Format("Mainkan {0} untuk membuka game ini!", seasonTitle));
            };
        }

        private void OnLoadMiniGameProgressUpdated(float progress)
        {
            // Turns a 0–1 fraction into a whole percent out of 100, so 0.456 becomes 45 after
            // truncation.
            UIDownloadContent.Instance.UpdateProgress((int)(progress * 100), 100);
        }

        private void InitUI()
        {
            // Loop index i is later passed to GetMiniGame(index) by the item's button, so this
            // order must match the content order that GetMiniGame uses.
            MiniGameData[] miniGames = ContentDataManager.Instance.MiniGames.ToArray();

            GameObject UIMiniGameItemPrefab = Resources.Load<GameObject>("UI/UI Mini Game Item");
            for (int i = 0; i < miniGames.Length; i++)
            {
                MiniGameData miniGame = miniGames[i];
                GameObject UIMiniGameItemInstance = GameObject.Instantiate(UIMiniGameItemPrefab);
                UIMiniGameItem UIMiniGame = UIMiniGameItemInstance.GetComponent<UIMiniGameItem>();

                _needLoadedMiniGameUI.Enqueue(miniGame);
                UIMiniGame.SetEpisodeButtonAction(GenerateLoadMiniGame(i));
                UIMiniGame.SetTitle(miniGame.Title);
                // Every item starts locked with zero stars, star sprite 0 and no info action;
                // SetMiniGamesOrder overwrites this for items that have progress.
                UIMiniGame.SetAccessibleState(false);
                UIMiniGame.SetStar(0, false);
                SetMiniGameStar(UIMiniGame, 0);
                UIMiniGame.SetInfoButtonAction(null);

                // Border colour marks whether the mini-game is premium or free.
                if (miniGame.IsPremium)
                {
                    UIMiniGame.SetColor(_miniGameBorderColorForPremium);
                }
                else
                {
                    UIMiniGame.SetColor(_miniGameBorderColorForFree);
                }

                // Add throws if two content entries share a MongoId.
                _UIMiniGames.Add(miniGame.MongoId, UIMiniGame);
            }

            // Starts the icon chain. Online icons arrive asynchronously, so they can appear after
            // ordering and category selection have already run.
            LoadMiniGamesUI();
            SetMiniGamesOrder();
            // force skips the EnabledAction check so the show-all category is applied on every
            // open.
            SetCategory(9, "Semua", true);
        }

        private void LoadMiniGame(int index)
        {
            // Taps are ignored while main-menu actions are disabled, which includes an earlier
            // launch still in progress.
            if (!MainMenuManager.Instance.EnabledAction) return;
            Debug.LogFormat("LoadMiniGame : {0}", index);
            MiniGameData miniGame = ContentDataManager.Instance.GetMiniGame(index);

            if (miniGame != null)
            {
                // Clears any earlier cancel so that this attempt's result is used.
                _ignoreResultRequest = false;
                // The connection dialog's retry repeats this load with the same index.
                UIGeneral.Instance.Connection.OnRetry = () =>
                {
                    LoadMiniGame(index);
                };
                // Closing the download panel cancels the attempt by running CancelRequest.
                UIDownloadContent.Instance.OnClosed = CancelRequest;
                UIDownloadContent.Instance.Open("Menyiapkan Konten", true, true);
                StartCoroutine(OnLoadMiniGameSuccess(miniGame));
            }
        }

        /// <summary>
        /// Checks the cancel flag once at the start, so a cancel after that point does not stop the
        /// launch. It waits one frame, closes the panel, plays the select animation, waits two
        /// seconds, unloads icon state, fills GameData and then loads the scene.
        /// </summary>
        private IEnumerator OnLoadMiniGameSuccess(MiniGameData miniGame)
        {
            if (!_ignoreResultRequest)
            {
                // Disabled for the whole launch, which blocks taps, category changes, the menu's
                // close cleanup and scrolling.
                MainMenuManager.Instance.EnabledAction = false;
                yield return null;
                UIDownloadContent.Instance.Close();
                _UIMiniGameMenu.PlaySelectAnimation();
                yield return new WaitForSeconds(2f);
                UnloadMiniGameUI();
                if (miniGame.Online)
                {
                    GameData.Instance.LevelConfiguration = ContentDataManager.Instance.GetMiniGameLevelConfiguration(miniGame);
                }
                else
                {
                    GameData.Instance.LevelConfiguration = ContentDataManager.Instance.GetMiniGameLevelConfiguration(miniGame);
                }
                GameData.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;
                GameData.Instance.CurrentMiniGame = miniGame;
                // The player's grinding progress for this mini-game is stored with it before the
                // scene changes.
                GameData.Instance.CurrentMiniGameGrindingProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(GameData.Instance.CurrentMiniGame.MongoId);
                FiniteStateMachine.Instance.Input(FiniteStateMachine.InputKey.Initial);
                UIGeneral.Instance.Loading.LoadScene(miniGame.SceneName, true);
            }
        }

        private void OnLoadAssetBundleFail()
        {
            // When not cancelled, the failure closes the panel and opens the connection dialog,
            // whose retry was set in LoadMiniGame.
            if (!_ignoreResultRequest)
            {
                UIDownloadContent.Instance.Close();
                UIGeneral.Instance.Connection.Open(true);
            }
        }

        private void OnProgressUpdate(float progress)
        {
            // Clamping keeps the shown value between 0 and 100, so 1.2 shows as 100 and -0.1 as 0.
            progress = Mathf.Clamp01(progress);
            UIDownloadContent.Instance.UpdateProgress((int)(progress * 100), 100);
        }

        private void SetMiniGameStar(UIMiniGameItem UIMiniGame, int starState)
        {
            // An out-of-range starState throws here.
            UIMiniGame.SetStarSprite(_miniGameStars[starState]);
        }

        /// <summary>
        /// Handles one queued entry per call. The chain continues from download callbacks for
        /// online entries and by direct recursion for offline ones, so a run of offline entries
        /// recurses once for each entry.
        /// </summary>
        private void LoadMiniGamesUI()
        {
            if (_needLoadedMiniGameUI.Count > 0)
            {
                MiniGameData miniGame = _needLoadedMiniGameUI.Dequeue();
                if (miniGame.Online)
                {
                    // If this bundle is already downloading, the entry just taken from the queue
                    // is dropped, and the chain resumes when that download's callback calls this
                    // method again.
                    if (_currentDownloadedMiniGameUI.Contains(miniGame.AssetBundleNameForUI.Name))
                    {
                        Debug.LogWarningFormat("UI : {0} downloading", miniGame.MongoId);
                        return;
                    }
                    Debug.LogFormat("Load Mini Game UI : {0}", miniGame.MongoId);
                    _currentDownloadedMiniGameUI.Add(miniGame.AssetBundleNameForUI.Name);
                    // Each callback captures its own miniGame, so completion and failure act on
                    // the entry that started the download.
                    DownloadUICoroutine = AssetBundleManager.Instance.LoadAssetBundle(miniGame.AssetBundleNameForUI,
                        () =>
                        {
                            OnLoadMiniGameUICompleted(miniGame);
                        },
                        () =>
                        {
                            OnLoadMiniGameUIFailed(miniGame);
                        }, null, true);
                    StartCoroutine(DownloadUICoroutine);
                }
                else
                {
                    // Offline entries use the marketing icon if one exists, or else a null icon.
                    MarketingMiniGameData marketingMiniGameData = MarketingContentData.Instance.GetMarketingMiniGameData(miniGame.Id);
                    Sprite miniGameIcon = null;
                    if (marketingMiniGameData != null)
                    {
                        miniGameIcon = marketingMiniGameData.Icon;
                    }
                    // The indexer throws if no item was created for this MongoId.
                    UIMiniGameItem UIMiniGame = _UIMiniGames[miniGame.MongoId];
                    UIMiniGame.SetEpisodeIcon(miniGameIcon);
                    _loadedAssetBundleMiniGameList.Add(miniGame);
                    LoadMiniGamesUI();
                }
            }
        }

        private void OnLoadMiniGameUICompleted(MiniGameData miniGame)
        {
            // If the menu is gone, this returns early: the bundle name stays marked as downloading
            // and the chain stops.
            if (_UIMiniGameMenu == null) return;
            _loadedAssetBundleMiniGameList.Add(miniGame);
            AssetBundle assetBundle = AssetBundleManager.Instance.GetAssetBundle(miniGame.AssetBundleNameForUI.Name);
            // A missing bundle skips the icon, but the name is still cleared and the chain still
            // continues.
            if (assetBundle != null)
            {
                // The sprite's asset name is derived from the mini-game's configuration identifier
                // through FormatNaming.
                Sprite miniGameIcon = assetBundle.LoadAsset<Sprite>(FormatNaming.MiniGameIcon(miniGame.ConfigurationIdentifier));

                if (_UIMiniGames.ContainsKey(miniGame.MongoId))
                {
                    UIMiniGameItem UIMiniGame = _UIMiniGames[miniGame.MongoId];
                    UIMiniGame.SetEpisodeIcon(miniGameIcon);
                }
                else
                {
                    Debug.LogErrorFormat("mini game : {0}, item not instantiated", miniGame.Id);
                }
            }
            // Clears the in-flight mark before the next entry so a later entry sharing this bundle
            // is not dropped.
            _currentDownloadedMiniGameUI.Remove(miniGame.AssetBundleNameForUI.Name);
            LoadMiniGamesUI();
        }

        private void OnLoadMiniGameUIFailed(MiniGameData miniGame)
        {
            // On failure the item keeps its existing icon, and the chain moves on.
            Debug.LogErrorFormat("Failed download {0} UI", miniGame.MongoId);
            _currentDownloadedMiniGameUI.Remove(miniGame.AssetBundleNameForUI.Name);
            LoadMiniGamesUI();
        }

        private void UnloadMiniGameUI()
        {
            // Stops only the most recently started icon download and clears the in-flight marks,
            // so a later open can request those bundles again.
            if (DownloadUICoroutine != null) StopCoroutine(DownloadUICoroutine);
            _currentDownloadedMiniGameUI.Clear();
            // Finished-icon records are dropped together with the in-flight marks.
            _loadedAssetBundleMiniGameList.Clear();
        }

        private void SetCategory(int index, string category, bool force = false)
        {
            // Player taps are ignored while actions are disabled; InitUI passes force to bypass
            // this.
            if (!force && !MainMenuManager.Instance.EnabledAction) return;
            _UIMiniGameMenu.MiniGameCategoryViewer.Select(index);
            _UIMiniGameMenu.ResetItemListScrollRect();

            // The show-all category activates every item that has an entry in the dictionary.
            if (category == "Semua")
            {
                for (int i = 0; i < ContentDataManager.Instance.MiniGames.Count; i++)
                {
                    if (_UIMiniGames.ContainsKey(ContentDataManager.Instance.MiniGames[i].MongoId))
                    {
                        UIMiniGameItem UIMiniGameItem = _UIMiniGames[ContentDataManager.Instance.MiniGames[i].MongoId];
                        UIMiniGameItem.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ContentDataManager.Instance.MiniGames.Count; i++)
                {
                    if (_UIMiniGames.ContainsKey(ContentDataManager.Instance.MiniGames[i].MongoId))
                    {
                        UIMiniGameItem UIMiniGameItem = _UIMiniGames[ContentDataManager.Instance.MiniGames[i].MongoId];
                        // Matching is an exact string comparison against the category list; items
                        // with no category list are hidden under every specific category.
                        if (ContentDataManager.Instance.MiniGames[i].Categories != null && System.Array.IndexOf<string>(ContentDataManager.Instance.MiniGames[i].Categories, category) > -1)
                        {
                            UIMiniGameItem.gameObject.SetActive(true);
                        }
                        else
                        {
                            UIMiniGameItem.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        private void ShowGetPremiumPopup(string contentName)
        {
            // The confirm popup sends the premium request when accepted.
            UIUtility.ShowUIConfirmPopup(_UIHolder, contentName, SendGetPremiumRequest, null);
        }

        private void SendGetPremiumRequest()
        {
            // The progress panel stays open until the completion handler closes it, whatever the
            // result.
            UIDownloadContent.Instance.Open("Mengirim Data", false, true);
            SendVipRequest request = new SendVipRequest();
            request.OnCompleted = OnSendVipRequestCompleted;
            request.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id);
        }

        private void OnSendVipRequestCompleted(BaseActionResult result)
        {
            UIDownloadContent.Instance.Close();
            // An ErrorCode of 0 means success: the confirm dialog closes and the player is told to
            // ask a parent to check the request.
            if (result.ErrorCode == 0)
            {
                _UIConfirmSendUnlockArcRequest.Close();
                ShowPopupInfo("Kamu baru saja mengirimkan permintaan VIP ke orang tuamu. Ayo beritahu orangtuamu untuk cek permintaannya!");
            }
            else
            {
                // Shows the failing error code after the fixed value 2.
                UIErrorMessage.Instance.Open(string.Format("Permintaanmu gagal dikirim. Periksa kembali koneksi internetmu\nError: {0} {1}", 2, result.ErrorCode));
            }
        }

        public void ShowPopupInfo(string message)
        {
            // Info popups are parented to the same holder as the menu.
            UIUtility.ShowInfoPopup(_UIHolder, message, null);
        }

        private UnityAction GenerateLoadMiniGame(int index)
        {
            // index is a parameter copy, so each item's closure keeps its own value instead of
            // sharing the loop variable.
            return () =>
            {
                LoadMiniGame(index);
            };
        }

        private void CancelRequest()
        {
            // Set first so that any result arriving after this point is ignored.
            _ignoreResultRequest = true;
            if (AssetBundleManager.Instance.IsDownloading)
            {
                AssetBundleManager.Instance.StopDownload();
            }
            if (DownloadCoroutine != null)
            {
                Debug.Log("CancelRequest Success");
                StopCoroutine(DownloadCoroutine);
                // Cleared so that a second cancel does not stop the same coroutine again.
                DownloadCoroutine = null;
            }
            // Content loading is stopped only if it is running.
            if (ContentDataManager.Instance.IsLoadingContent)
            {
                ContentDataManager.Instance.StopLoadContent();
            }
        }
    }
}
