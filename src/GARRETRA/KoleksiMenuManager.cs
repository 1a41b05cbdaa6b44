/*
 * Drives the collection screen: OpenUIKoleksi instantiates the collection UI, hooks its two
 * buttons to the character and kartu kebaikan menus, and closing it tears the cached state down.
 * Each menu shows the shared download dialog, then builds slider items or card cells from
 * ContentDataManager lists, gating them by the playing child's arc and item progress and loading
 * asset bundles for online content. Built items and click actions are kept across menu visits
 * until the collection closes. Card icons load one at a time through a queue whose chain continues
 * from each bundle callback. Closing the download dialog sets a flag that makes pending results be
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using GARRETRA.Data;
using PlayerProgress = GARRETRA.Data.PlayerProgress;
using GARRETRA.AssetBundleSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using Spine.Unity;
using GARRETRA.Utility;
using GARRETRA.MarketingTool;

namespace GARRETRA
{
    public class KoleksiMenuManager : Singleton<KoleksiMenuManager>
    {
        [SerializeField] private RectTransform _UIHolder = null;
        private UIKoleksi _UIKoleksi = null;
        /// <summary>
        /// Set by CancelRequest when the download dialog is closed; load paths check it before
        /// showing results, and each Open… menu method clears it again.
        /// </summary>
        private bool _ignoreResultRequest = false;
        /// <summary>
        /// Slider items, index-aligned with ContentDataManager.FoundCharacters; trailing slots stay
        /// null when a bundle failure stopped the build early.
        /// </summary>
        private RectTransform[] _characters;
        private RectTransform[] _kartuKebaikans;
        /// <summary>
        /// Click actions for the character slider, with the same indexing as _characters; built
        /// once per collection session and reused on later visits.
        /// </summary>
        private UnityAction[] Actions = null;
        /// <summary>
        /// Card items keyed by MongoId; cleared when the collection closes, which tells late bundle
        /// callbacks to discard their result.
        /// </summary>
        private Dictionary<string, UIKartuKebaikanItem> _kartuKebaikanItemDict = new Dictionary<string, UIKartuKebaikanItem>();
        /// <summary>
        /// Cards whose icons still need setting, drained one at a time by LoadKartuKebaikanContent.
        /// </summary>
        private Queue<KartuKebaikanData> _needLoadKartuKebaikanContent = new Queue<KartuKebaikanData>();
        /// <summary>
        /// Progress units for the download dialog: the shown percentage is (_completedTask +
        /// current fraction) / _totalTask.
        /// </summary>
        private float _totalTask = 0f;
        private float _completedTask = 0f;
        /// <summary>
        /// True once the character items were built successfully; set false again when the
        /// collection closes so the next visit rebuilds them.
        /// </summary>
        private bool _isCollectionInited = false;
        /// <summary>
        /// Stopped and cleared by CancelRequest when it is set.
        /// </summary>
        private IEnumerator DownloadCoroutine = null;
        /// <summary>
        /// Handed to the collection UI as its opened callback, while OnClosed is raised only after
        /// the collection state has been reset.
        /// </summary>
        public UnityAction OnOpened = null;
        public UnityAction OnClosed = null;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _UIHolder = null;
            _kartuKebaikanItemDict = null;
            _needLoadKartuKebaikanContent = null;
            _UIKoleksi = null;
            _characters = null;
            _kartuKebaikans = null;
        }

        /// <summary>
        /// Builds a fresh collection UI from the Resources prefab on every call; all callbacks are
        /// wired before Open is called.
        /// </summary>
        public void OpenUIKoleksi()
        {
            AnalyticsManager.Instance.CurrentPage("Koleksi");

            _UIKoleksi = Resources.Load<UIKoleksi>("UI/UI Koleksi");
            _UIKoleksi = Instantiate(_UIKoleksi);
            _UIKoleksi.Init();
            _UIKoleksi.OnClosed = OnUIKoleksiClosed;
            _UIKoleksi.OnOpened = this.OnOpened;
            _UIKoleksi.SetOpenKarakterMenuBtn(OpenUICharacterMenu);
            _UIKoleksi.SetOpenKartuKebaikanMenuBtn(OpenUIKartuKebaikanMenu);
            // Passing false keeps the prefab's local layout rather than preserving its world
            // position under the holder.
            _UIKoleksi.transform.SetParent(_UIHolder.transform, false);
            // Closing the card menu alone releases card bundles; closing the whole collection is
            // handled by OnUIKoleksiClosed.
            _UIKoleksi.UIKartuKebaikanMenu.OnClosed = OnKartuKebaikanUIClosed;
            _UIKoleksi.Open();
        }

        /// <summary>
        /// Resets all cached menu state so the next OpenUIKoleksi rebuilds items and actions from
        /// current progress.
        /// </summary>
        public void OnUIKoleksiClosed()
        {
            AnalyticsManager.Instance.CurrentPage("MainMenu");

            // Must run before _characters is nulled, because it destroys the items through that
            // array.
            UnloadCharacterContent();
            ContentDataManager.Instance.UnloadUnusedResources();
            _isCollectionInited = false;
            _characters = null;
            Actions = null;
            _kartuKebaikans = null;
            // Clearing the lookup makes any card bundle that finishes loading after this point
            // unload itself in OnLoadKartuKebaikanContentSuccess.
            _kartuKebaikanItemDict.Clear();
            if (OnClosed != null) OnClosed();
        }

        #region UI Character menu

        /// <summary>
        /// Retrying from the connection dialog re-enters this method, so every attempt resets the
        /// cancel flag and progress counters.
        /// </summary>
        public void OpenUICharacterMenu()
        {
            UIGeneral.Instance.Connection.OnRetry = () =>
            {
                OpenUICharacterMenu();
            };

            // The back option closes the dialog, and its OnClosed then runs CancelRequest.
            UIDownloadContent.Instance.Open("Menyiapkan Konten", useBack: true);
            _ignoreResultRequest = false;
            _completedTask = 0f;
            // OnLoadCharacterCompleted counts one unit as done; when LoadCharacterContent builds
            // items it resets the count to zero and spreads one unit across the characters.
            _totalTask = 2f;
            UIDownloadContent.Instance.OnClosed = () =>
            {
                CancelRequest();
            };
            OnLoadCharacterCompleted();
        }

        /// <summary>
        /// Does nothing once the request was cancelled; otherwise starts the character build
        /// coroutine.
        /// </summary>
        private void OnLoadCharacterCompleted()
        {
            if (!_ignoreResultRequest)
            {
                _completedTask += 1f;
                StartCoroutine(LoadCharacterContent());
            }
        }

        /// <summary>
        /// The progress argument is already divided by the character count. Example: _totalTask 2,
        /// _completedTask 0.5 and progress 0.25 give (0.75 / 2) * 100 = 37.5, floored to 37.
        /// </summary>
        private void OnLoadCharactersProgressUpdated(float progress)
        {
            UIDownloadContent.Instance.UpdateProgress(Mathf.FloorToInt(((_completedTask + progress) / _totalTask) * 100f), 100);
        }

        /// <summary>
        /// Builds one slider item per found character, loading the bundle first when the
        /// character's episode is online, then reports success or opens the connection dialog. If
        /// items were already built this session, it skips the build and goes straight to the
        /// result.
        /// </summary>
        private IEnumerator LoadCharacterContent()
        {
            bool isSuccess = true;
            RectTransform[] characters = null;
            if (!_isCollectionInited)
            {
                _completedTask = 0f;

                characters = new RectTransform[ContentDataManager.Instance.FoundCharacters.Count];
                RectTransform itemPrefab = Resources.Load<RectTransform>("UI/UI Character Item");

                for (int i = 0; i < ContentDataManager.Instance.FoundCharacters.Count; i++)
                {
                    CharacterData data = ContentDataManager.Instance.FoundCharacters[i];
                    bool online = ContentDataManager.Instance.GetEpisode(data.EpisodeId).Online;
                    if (online)
                    {
                        // Waits for each bundle in turn; the failure callback clears isSuccess,
                        // and the bundle's progress is scaled down by the character count.
                        yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundle(data.AssetBundle, null, () => { ;isSuccess = false; }, (float progress) => { OnLoadCharactersProgressUpdated(progress / ContentDataManager.Instance.FoundCharacters.Count); }, loadAllAssets: true));
                        // Stops at the first failed bundle, leaving later slots null; the partial
                        // array is still stored below while _isCollectionInited stays false, so
                        // the next attempt rebuilds.
                        if (!isSuccess) break;
                        characters[i] = GenerateCharacterItemPrefab(data, true, itemPrefab);
                    }
                    else
                    {
                        // Offline characters need no download and report their full share at once.
                        OnLoadCharactersProgressUpdated(1f / ContentDataManager.Instance.FoundCharacters.Count);
                        characters[i] = GenerateCharacterItemPrefab(data, false, itemPrefab);
                    }

                    // Example with 4 characters: each adds 0.25, so the count reaches 1 after the
                    // last.
                    _completedTask += 1f / ContentDataManager.Instance.FoundCharacters.Count;
                }
            }

            if (!_isCollectionInited) _characters = characters;
            // A cancelled request still finishes building, but it shows neither the slider nor the
            // connection dialog.
            if (!_ignoreResultRequest)
            {
                if (isSuccess)
                {
                    OnLoadCharacterContentSuccess();
                }
                else
                {
                    UIDownloadContent.Instance.Close();
                    UIGeneral.Instance.Connection.Open(true);
                }
            }
        }

        private UnityAction GenerateShowCharacterDetailAction(UnityAction<int> action, int index)
        {
            return () =>
            {
                action(index);
            };
        }

        /// <summary>
        /// Opens a new detail popup for the character at index; the description and second icon
        /// stay null when the character has no marketing data.
        /// </summary>
        private void ShowCharacterDetail(int index)
        {
            CharacterData data = ContentDataManager.Instance.FoundCharacters[index];
            EpisodeData episode = ContentDataManager.Instance.GetEpisode(data.EpisodeId);
            string description = null;
            GameObject Icon2 = null;
            MarketingCharacterData marketingCharacterData = MarketingContentData.Instance.GetMarketingCharacterData(data.Id);
            if (marketingCharacterData != null)
            {
                description = marketingCharacterData.Explanation.text;
                Icon2 = marketingCharacterData.Icon2;
            }
            AnalyticsManager.Instance.OpenCharacter(data.Id);

            UICharacterDetail prefab = Resources.Load<UICharacterDetail>("UI/UI Character Detail");
            UICharacterDetail uiCharacterDetail = Instantiate(prefab);
            uiCharacterDetail.Init();
            uiCharacterDetail.transform.SetParent(_UIHolder, false);
            uiCharacterDetail.Open(data.Name, description, Icon2);
        }

        /// <summary>
        /// Marks the build complete and, once per collection session, picks each item's click
        /// action from the playing child's progress.
        /// </summary>
        private void OnLoadCharacterContentSuccess()
        {
            _isCollectionInited = true;
            if (Actions == null)
            {
                Actions = new UnityAction[_characters.Length];
                for (int i = 0; i < ContentDataManager.Instance.FoundCharacters.Count; i++)
                {
                    CharacterData data = ContentDataManager.Instance.FoundCharacters[i];
                    PlayerProgress.CharacterProgress charProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetCharacterProgress(data.MongoId);
                    PlayerProgress.ArcProgress arcProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetArcProgress(data.ArcMongoId);
                    // Three cases: an unlocked arc with an unlocked character opens the detail; an
                    // unlocked arc with locked or missing character progress names the episode to
                    // play; locked or missing arc progress names the season to buy.
                    if (arcProgress != null && !arcProgress.IsLock)
                    {
                        if (charProgress != null && !charProgress.IsLock)
                        {
                            Actions[i] = GenerateShowCharacterDetailPopup(i);
                        }
                        else
                        {
                            Actions[i] = GenerateShowHowToUnlockKarakterPopup(data.EpisodeNumber, data.SeasonTitle);
                        }
                    }
                    else
                    {
                        Actions[i] = GenerateShowHowToUnlockKarakterPopup(data.SeasonTitle);
                    }
                }
            }

            UIDownloadContent.Instance.Close();
            _UIKoleksi.LoopItemSlider.Init(_characters, Actions);
            _UIKoleksi.UIKarakterMenu.Open();

            // Shown once per stored flag: deleting and saving the key keeps later visits from
            // repeating the popup.
            if (PlayerPrefs.HasKey("FoundCharacter"))
            {
                UIUtility.ShowSelamatMeriahPopup(_UIHolder, "Kamu mendapat karakter baru!");
                PlayerPrefs.DeleteKey("FoundCharacter");
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Generate character slider item prefab. NOTE this method require _UIKoleksi to be non-null
        /// </summary>
        /// <param name="data"> data of character item want to be added</param>
        /// <param name="online"> Character is online or not. </param>
        /// <param name="prefab">kind of prefab of SlidingLoopItem </param>
        private RectTransform GenerateCharacterItemPrefab(CharacterData data, bool online, RectTransform prefab)
        {
            GameObject Icon = null;
            MarketingCharacterData marketingCharacterData = MarketingContentData.Instance.GetMarketingCharacterData(data.Id);
            if (marketingCharacterData != null)
            {
                Icon = marketingCharacterData.Icon;
            }
            PlayerProgress.CharacterProgress charProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetCharacterProgress(data.MongoId);

            RectTransform result = Instantiate(prefab);
            // Parented under the collection UI's object pool, which is why _UIKoleksi must exist
            // here.
            result.SetParent(_UIKoleksi.ObjectPool, false);

            GameObject character = Instantiate(Icon);
            character.transform.SetParent(result.GetChild(0), false);
            SkeletonGraphic sg = character.GetComponentInChildren<SkeletonGraphic>();
            // Locked or missing character progress draws the Spine figure black as a silhouette,
            // while an unlocked one keeps its own colors under a white tint.
            sg.color = (charProgress != null && !charProgress.IsLock) ? Color.white : Color.black;

            return result;
        }

        /// <summary>
        /// Destroys the built items and unloads the bundle of every character whose episode is
        /// online, relying on _characters following the FoundCharacters order.
        /// </summary>
        private void UnloadCharacterContent()
        {
            for (int i = 0; i < ContentDataManager.Instance.FoundCharacters.Count; i++)
            {
                CharacterData data = ContentDataManager.Instance.FoundCharacters[i];
                EpisodeData episodeDat = ContentDataManager.Instance.GetEpisode(data.EpisodeId);
                if (_characters != null)
                {
                    if (_characters[i] != null)
                    {
                        Destroy(_characters[i].gameObject);
                        _characters[i] = null;
                    }
                }

                if (episodeDat.Online)
                {
                    AssetBundleManager.Instance.UnloadAssetBundle(data.AssetBundle, true);
                }
            }
        }

        #endregion // UI Character menu

        #region UI Kartu Kebaikan menu

        /// <summary>
        /// Follows the same pattern as the character menu, but the cards are built without waiting,
        /// so no progress is reported here.
        /// </summary>
        public void OpenUIKartuKebaikanMenu()
        {
            UIGeneral.Instance.Connection.OnRetry = () =>
            {
                OpenUIKartuKebaikanMenu();
            };

            UIDownloadContent.Instance.Open("Menyiapkan Konten", useBack: true);
            _ignoreResultRequest = false;
            _totalTask = 1f;
            _completedTask = 0f;
            UIDownloadContent.Instance.OnClosed = () =>
            {
                CancelRequest();
            };
            OnLoadKartuKebaikanCompleted();
        }

        /// <summary>
        /// Builds card cells once per collection session. On later visits it only re-queues every
        /// card, because closing the card menu unloaded their bundles and cleared the queue.
        /// </summary>
        private void OnLoadKartuKebaikanCompleted()
        {
            if (!_ignoreResultRequest)
            {
                if (_kartuKebaikans == null)
                {
                    _completedTask = 0f;
                    _kartuKebaikans = new RectTransform[ContentDataManager.Instance.KartuKebaikans.Count];
                    RectTransform itemPrefab = Resources.Load<RectTransform>("UI/UI Kartu Kebaikan Item");
                    for (int i = 0; i < ContentDataManager.Instance.KartuKebaikans.Count; i++)
                    {
                        RectTransform cell = Instantiate(itemPrefab);
                        KartuKebaikanData data = ContentDataManager.Instance.KartuKebaikans[i];
                        PlayerProgress.KartuKebaikanProgress cardProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetKartuKebaikanProgress(data.MongoId);
                        PlayerProgress.ArcProgress arcProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetArcProgress(data.ArcMongoId);
                        UIKartuKebaikanItem kartuKebaikanItem = cell.GetComponent<UIKartuKebaikanItem>();
                        // Uses the same three unlock cases as the characters: both unlocked opens
                        // the detail, a locked card names the episode, and a locked arc names the
                        // season to buy.
                        if (arcProgress != null && !arcProgress.IsLock)
                        {
                            if (cardProgress != null && !cardProgress.IsLock)
                            {
                                kartuKebaikanItem.Init(true, GenerateShowKartuKebaikanDetailPopup(i));
                            }
                            else
                            {
                                kartuKebaikanItem.Init(false, GenerateShowHowToUnlockKartuKebaikanPopup(data.EpisodeNumber, data.SeasonTitle));
                            }
                        }
                        else
                        {
                            kartuKebaikanItem.Init(false, GenerateShowHowToUnlockKartuKebaikanPopup(data.SeasonTitle));
                        }
                        _kartuKebaikans[i] = cell;

                        _UIKoleksi.UIKartuKebaikanMenu.AddItem(cell);
                        _needLoadKartuKebaikanContent.Enqueue(data);
                        // Dictionary.Add throws on a repeated key, so card MongoIds must be
                        // unique.
                        _kartuKebaikanItemDict.Add(data.MongoId, kartuKebaikanItem);
                    }
                }
                else
                {
                    for (int i = 0; i < ContentDataManager.Instance.KartuKebaikans.Count; i++)
                    {
                        KartuKebaikanData data = ContentDataManager.Instance.KartuKebaikans[i];
                        _needLoadKartuKebaikanContent.Enqueue(data);
                    }
                }

                UIDownloadContent.Instance.Close();
                // The list resets and opens before icon loading starts, so cells appear first and
                // get their icons as bundles finish.
                _UIKoleksi.UIKartuKebaikanMenu.ResetItemListScrollRect();
                _UIKoleksi.UIKartuKebaikanMenu.Open();
                // Starts the queue chain, which keeps running from load callbacks after this
                // method returns.
                LoadKartuKebaikanContent();

                if (PlayerPrefs.HasKey("FoundKartuKebaikan"))
                {
                    UIUtility.ShowSelamatMeriahPopup(_UIHolder, "Kamu mendapat kartu kebaikan baru!");
                    PlayerPrefs.DeleteKey("FoundKartuKebaikan");
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Opens a new detail popup for the card at index; the explanation and icon stay null
        /// without marketing data.
        /// </summary>
        private void ShowKartuKebaikanDetail(int index)
        {
            KartuKebaikanData data = ContentDataManager.Instance.KartuKebaikans[index];
            MarketingKartuKebaikanData marketingKartuKebaikanData = MarketingContentData.Instance.GetMarketingKartuKebaikanData(data.Id);
            string explanation = null;
            Sprite icon = null;
            if (marketingKartuKebaikanData != null)
            {
                explanation = marketingKartuKebaikanData.Explanation.text;
                icon = marketingKartuKebaikanData.Icon;
            }
            AnalyticsManager.Instance.OpenKartuKebaikan(data.Id);

            UIKartuKebaikanDetail prefab = Resources.Load<UIKartuKebaikanDetail>("UI/UI Kartu Kebaikan Detail");
            UIKartuKebaikanDetail uiKartuKebaikanDetail = Instantiate(prefab);
            uiKartuKebaikanDetail.Init();
            uiKartuKebaikanDetail.transform.SetParent(_UIHolder, false);
            uiKartuKebaikanDetail.Open(data.Name, explanation, icon);
        }

        /// <summary>
        /// Takes the next queued card. Online cards continue the chain from the bundle callback,
        /// while offline cards get their marketing icon (or null) and recurse at once, so a run of
        /// offline cards is handled in one call stack.
        /// </summary>
        private void LoadKartuKebaikanContent()
        {
            if (_needLoadKartuKebaikanContent.Count > 0)
            {
                KartuKebaikanData data = _needLoadKartuKebaikanContent.Dequeue();
                if (data.Online)
                {
                    LoadKartuKebaikanContent(data);
                }
                else
                {
                    Sprite Icon = null;
                    MarketingKartuKebaikanData marketingKartuKebaikanData = MarketingContentData.Instance.GetMarketingKartuKebaikanData(data.Id);
                    if (marketingKartuKebaikanData != null)
                    {
                        Icon = marketingKartuKebaikanData.Icon;
                    }
                    UIKartuKebaikanItem kartuKebaikanItem = _kartuKebaikanItemDict[data.MongoId];
                    kartuKebaikanItem.SetIcon(Icon);
                    LoadKartuKebaikanContent();
                }
            }
        }

        private void LoadKartuKebaikanContent(KartuKebaikanData data)
        {
            // Both callbacks keep the chain going: success sets the icon first, and failure skips
            // this card and leaves its icon unset.
            StartCoroutine(AssetBundleManager.Instance.LoadAssetBundle(data.AssetBundle, () => { OnLoadKartuKebaikanContentSuccess(data); }, () => { LoadKartuKebaikanContent(); }, loadAllAssets: true));
        }

        private void OnLoadKartuKebaikanContentSuccess(KartuKebaikanData data)
        {
            UIKartuKebaikanItem kartuKebaikanItem;
            // A missing entry means the collection closed during the load, so the new bundle is
            // released and the chain ends here.
            if (!_kartuKebaikanItemDict.TryGetValue(data.MongoId, out kartuKebaikanItem))
            {
                AssetBundleManager.Instance.UnloadAssetBundle(data.AssetBundle, true);
                return;
            }
            Sprite icon = ContentDataManager.Instance.GetKartuKebaikanIcon(data);
            kartuKebaikanItem.SetIcon(icon);

            LoadKartuKebaikanContent();
        }

        /// <summary>
        /// Unloads the online card bundles. The lookup stays with the cells, which live until the
        /// collection closes.
        /// </summary>
        private void UnloadKartuKebaikanContent()
        {
            for (int i = 0; i < ContentDataManager.Instance.KartuKebaikans.Count; i++)
            {
                KartuKebaikanData data = ContentDataManager.Instance.KartuKebaikans[i];
                UIKartuKebaikanItem kartuKebaikanItem = _kartuKebaikanItemDict[data.MongoId];
                // Offline cards take their icons from marketing data and hold no bundle.
                if (data.Online)
                {
                    AssetBundleManager.Instance.UnloadAssetBundle(data.AssetBundle, true);
                }
            }
        }

        private void CleanKartuKebaikanContentMemory()
        {
            UnloadKartuKebaikanContent();
        }

        /// <summary>
        /// Emptying the queue makes a load still in flight end the chain when its callback calls
        /// LoadKartuKebaikanContent.
        /// </summary>
        private void OnKartuKebaikanUIClosed()
        {
            CleanKartuKebaikanContentMemory();
            _needLoadKartuKebaikanContent.Clear();
        }

        #endregion // UI Kartu Kebaikan Menu

        #region Object method

        /// <summary>
        /// Building the closure in its own method gives each card its own copy of index; a lambda
        /// written directly in the for loop would capture the shared loop variable and see its
        /// final value.
        /// </summary>
        private UnityAction GenerateShowKartuKebaikanDetailPopup(int index)
        {
            return () =>
            {
                ShowKartuKebaikanDetail(index);
            };
        }

        /// <summary>
        /// Captures the episode and season at creation, while the popup text is built only when the
        /// cell is clicked.
        /// </summary>
        private UnityAction GenerateShowHowToUnlockKartuKebaikanPopup(int episodeNumber, string seasonTitle)
        {
            return () =>
            {
                UIUtility.ShowInfoPopup(_UIHolder, string.Format("Mainkan Episode {0} {1} untuk membuka kartu kebaikan ini!", episodeNumber.ToString(), seasonTitle));
            };
        }

        private UnityAction GenerateShowHowToUnlockKartuKebaikanPopup(string seasonTitle)
        {
            return () =>
            {
                UIUtility.ShowInfoPopup(_UIHolder, string.Format("Kartu Kebaikan ini hanya bisa diakses setelah pembelian {0}", seasonTitle));
            };
        }

        /// <summary>
        /// Uses the same per-call capture of index as the card version.
        /// </summary>
        private UnityAction GenerateShowCharacterDetailPopup(int index)
        {
            return () =>
            {
                ShowCharacterDetail(index);
            };
        }

        private UnityAction GenerateShowHowToUnlockKarakterPopup(int episodeNumber, string seasonTitle)
        {
            return () =>
            {
                UIUtility.ShowInfoPopup(_UIHolder, string.Format("Mainkan Episode {0} {1} untuk membuka karakter ini!", episodeNumber.ToString(), seasonTitle));
            };
        }

        private UnityAction GenerateShowHowToUnlockKarakterPopup(string seasonTitle)
        {
            return () =>
            {
                UIUtility.ShowInfoPopup(_UIHolder, string.Format("Karakter ini hanya bisa diakses setelah pembelian {0}", seasonTitle));
            };
        }

        #endregion // Object method

        /// <summary>
        /// Hooked to the download dialog's close. The flag stays set until the next menu open
        /// clears it, so in-flight results are dropped.
        /// </summary>
        private void CancelRequest()
        {
            _ignoreResultRequest = true;
            if (DownloadCoroutine != null)
            {
                Debug.Log("CancelRequest Success");
                StopCoroutine(DownloadCoroutine);
                DownloadCoroutine = null;
            }

            if (ContentDataManager.Instance.IsLoadingContent)
            {
                ContentDataManager.Instance.StopLoadContent();
            }
        }
    }
}
