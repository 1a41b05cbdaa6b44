/*
 * Builds and runs the encyclopedia screen, which has two sub-menus: a paged list of religious
 * encyclopedia entries and one scrolling list of general (trivia) entries. OpenUIEnsiklopedia
 * clones the root UI from Resources, wires its buttons to this manager's paging and open methods,
 * and places it under _UIHolder. Religious entries are shown ten per page, and their page-number
 * buttons come in groups of five. Asking for a page outside the current group first slides the
 * number strip, then reopens the page when the slide ends. Each shown row is queued and its text
 * or icon is filled one entry at a time, either from marketing data or from an asset bundle, and
 * each completion pulls the next entry. Per-page state is cleared on every page change and menu
 * close, and _isBusy rejects overlapping page or slide requests.
 */
using DG.Tweening;
using com.kleberswf.lib.core;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using GARRETRA.Data.PlayerProgress;
using GARRETRA.MarketingTool;
using GARRETRA.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityPatterns;

namespace GARRETRA
{
    public class EnsiklopediaMenuManager : Singleton<EnsiklopediaMenuManager>
    {
        /// <summary>
        /// Parent for the root encyclopedia UI and for every popup and detail window this manager
        /// opens.
        /// </summary>
        [SerializeField]
        private RectTransform _UIHolder;

        /// <summary>
        /// Row prefab taken from the object pool for each religious entry on the current page.
        /// </summary>
        [SerializeField]
        private UIIslamicEncyclopediaItem _UIIslamicEncyclopediaEvenItem;

        /// <summary>
        /// Cloned once per page when the page-number strip is built.
        /// </summary>
        [SerializeField]
        private Button _pageNumberBtnPrefab;

        [SerializeField]
        private Sprite _islamicEncyclopediaLockBackground;

        [SerializeField]
        private Sprite _islamicEncyclopediaUnlockBackground;

        /// <summary>
        /// Indexed by an entry's Type cast to int for unlocked rows; element 3 is the icon for
        /// every locked row.
        /// </summary>
        [SerializeField]
        private Sprite[] _islamicEncyclopediaTypeIcons;

        [SerializeField]
        private Color _selectedPageNumberTextColor;

        /// <summary>
        /// Slide time used when paging moves to another group; the first page shown on opening uses
        /// 0 instead.
        /// </summary>
        [SerializeField]
        private float _slidePageNumberDuration = 0.5f;

        /// <summary>
        /// The On set styles bonus or unlocked trivia rows, and the Off set styles locked ones.
        /// </summary>
        [SerializeField]
        [Header("General Encyclopedia")]
        private Sprite _titleBoxBackgroundGeneralEncycOn;

        [SerializeField]
        private Sprite _titleBoxBackgroundGeneralEncycOff;

        [SerializeField]
        private Sprite _magniferGeneralEncycOn;

        [SerializeField]
        private Sprite _magniferGeneralEncycOff;

        [SerializeField]
        private Color _generalBgGeneralEncycOn;

        [SerializeField]
        private Color _generalBgGeneralEncycOff;

        [SerializeField]
        private Color _textColorGeneralEncycOn;

        [SerializeField]
        private Color _textColorGeneralEncycOff;

        private UIEnsiklopedia _UIEnsiklopedia;

        private UIConfirm _UIConfirmGetPremium;

        /// <summary>
        /// Set by CancelRequest when the download window closes, so the completion handlers return
        /// without building the menu; each menu opening resets it to false.
        /// </summary>
        private bool _ignoreResultRequest;

        /// <summary>
        /// Page whose number button is highlighted; -1 means none yet, which skips un-highlighting
        /// an old button.
        /// </summary>
        private int _lastSelectedPageNumber;

        /// <summary>
        /// Group shown on the number strip, used to test whether a requested page lies inside it
        /// and to work out slide distance.
        /// </summary>
        private int _lastSelectedGroupPage;

        /// <summary>
        /// Page-number buttons are built once per root UI instance; OpenUIEnsiklopedia resets this
        /// because each call creates a new instance.
        /// </summary>
        private bool _hasGeneratePageNumber;

        private int _totalPageNumber;

        private int _totalPageGroup;
        /// <summary>
        /// Entries on the current page whose bundles finished loading, kept so cleanup can unload
        /// those bundles.
        /// </summary>
        private List<IslamicEncyclopediaData> _loadedIslamicEncycExplanation = new List<IslamicEncyclopediaData>();

        /// <summary>
        /// Entries on the current page still waiting for their explanation; it is drained one at a
        /// time by LoadIslamicEncycContent.
        /// </summary>
        private Queue<IslamicEncyclopediaData> _needloadIslamicEncycExplanation = new Queue<IslamicEncyclopediaData>();

        /// <summary>
        /// Maps an entry's MongoId to its row on the current page, so async loads can find the row
        /// and skip it once the page has changed.
        /// </summary>
        private Dictionary<string, UIIslamicEncyclopediaItem> _islamicEncycItemDict = new Dictionary<string, UIIslamicEncyclopediaItem>();

        private IEnumerator DownloadCoroutine;

        /// <summary>
        /// Trivia entries still waiting for their icon; it is drained one at a time by
        /// LoadTriviumContent.
        /// </summary>
        private Queue<TriviaData> _needLoadTriviumContent = new Queue<TriviaData>();

        /// <summary>
        /// Maps a trivia MongoId to its row; unlike the religious map, it survives closing the
        /// general sub-menu and is cleared only when the root UI closes.
        /// </summary>
        private Dictionary<string, UIGeneralEncyclopediaItem> _triviumItemDict = new Dictionary<string, UIGeneralEncyclopediaItem>();

        private const int _pageCount = 10;

        /// <summary>
        /// Page numbers per group: group g covers pages g*5 to g*5+4.
        /// </summary>
        private const int _pagePerGroupCount = 5;

        /// <summary>
        /// True while a page is being built or the number strip is sliding; requests that arrive
        /// meanwhile are dropped.
        /// </summary>
        [SerializeField]
        private bool _isBusy;

        /// <summary>
        /// Passed on to the root UI's OnOpened.
        /// </summary>
        public UnityAction OnOpened;

        /// <summary>
        /// Raised after both menus' content state has been cleaned up on close.
        /// </summary>
        public UnityAction OnClosed;

        protected override void OnDestroy()
        {
            // Runs the base singleton teardown first, then drops every held reference.
            base.OnDestroy();
            _UIHolder = null;
            _UIIslamicEncyclopediaEvenItem = null;
            _pageNumberBtnPrefab = null;
            _islamicEncyclopediaLockBackground = null;
            _islamicEncyclopediaUnlockBackground = null;
            _islamicEncyclopediaTypeIcons = null;
            _titleBoxBackgroundGeneralEncycOn = null;
            _titleBoxBackgroundGeneralEncycOff = null;
            _magniferGeneralEncycOn = null;
            _magniferGeneralEncycOff = null;
            _UIEnsiklopedia = null;
            _UIConfirmGetPremium = null;
            _loadedIslamicEncycExplanation = null;
            _needloadIslamicEncycExplanation = null;
            _islamicEncycItemDict = null;
            _needLoadTriviumContent = null;
            _triviumItemDict = null;
        }

        public void OpenUIEnsiklopedia()
        {
            Singleton<AnalyticsManager>.Instance.CurrentPage("Ensiklopedia");
            // The new root instance has no page buttons yet, so they must be generated again and
            // no page counts as selected.
            _hasGeneratePageNumber = false;
            _lastSelectedPageNumber = -1;
            // Loads the prefab, then replaces the reference with its clone, so later calls act on
            // the scene instance.
            _UIEnsiklopedia = Resources.Load<UIEnsiklopedia>("UI/UI Ensiklopedia");
            _UIEnsiklopedia = Object.Instantiate(_UIEnsiklopedia);
            _UIEnsiklopedia.Init();
            _UIEnsiklopedia.OnClosed = OnUIEnsiklopediaClosed;
            _UIEnsiklopedia.OnOpened = OnOpened;
            _UIEnsiklopedia.SetOpenIslamicEncyclopediaBtn(OpenUIIslamicEncyclopediaMenu);
            _UIEnsiklopedia.SetOpenGeneralEncyclopedia(OpenUIGeneralEncyclopediaMenu);
            // Previous and next step one page from the highlighted one; when that leaves the
            // current group, OpenIslamicEncyclopediaPage slides to the neighbouring group.
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetPrevPageButtonAction(delegate
            {
                OpenIslamicEncyclopediaPage(_lastSelectedPageNumber - 1);
            });
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetNextPageButtonAction(delegate
            {
                OpenIslamicEncyclopediaPage(_lastSelectedPageNumber + 1);
            });
            // First and last jump to index 0 of group 0 or of the final group, sliding the strip
            // to get there.
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetFirstPageButtonAction(delegate
            {
                OpenIslamicEncyclopediaGroupPage(0, 0, _slidePageNumberDuration);
            });
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetLastPageButtonAction(delegate
            {
                OpenIslamicEncyclopediaGroupPage(_totalPageGroup - 1, 0, _slidePageNumberDuration);
            });
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.OnClosed = OnIslamicEncycMenuClosed;
            _UIEnsiklopedia.UIGeneralEncyclopediaMenu.OnClosed = OnGeneralEncycMenuClosed;
            // Passing false keeps the prefab's local layout rather than its world position under
            // the holder.
            _UIEnsiklopedia.transform.SetParent(_UIHolder.transform, false);
            _UIEnsiklopedia.Open();
        }

        private void OnUIEnsiklopediaClosed()
        {
            // Closing the root clears both menus' queues and maps, and only here is the trivia row
            // map emptied as well.
            CleanGeneralEncycContentMemory();
            CleanIslamicEncycExplanationMemory();
            _triviumItemDict.Clear();
            if (OnClosed != null)
            {
                OnClosed();
            }
        }

        private void OpenUIIslamicEncyclopediaMenu()
        {
            // A connection retry reruns this whole opening sequence.
            Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
            {
                OpenUIIslamicEncyclopediaMenu();
            };
            Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
            _ignoreResultRequest = false;
            // Closing the download window cancels the request, which makes the completion handler
            // ignore a late result.
            Singleton<UIDownloadContent>.Instance.OnClosed = delegate
            {
                CancelRequest();
            };
            // The completion handler is called at once, so the entries must already be held by
            // ContentDataManager.
            OnLoadIslamicEncyclopediasCompleted();
        }

        private void OnLoadIslamicEncyclopediasCompleted()
        {
            if (!_ignoreResultRequest)
            {
                Singleton<AnalyticsManager>.Instance.CurrentPage("EnsiklopediaIslam");
                // Resetting the group to 0 before opening group 0 makes groupsMoved 0, so the
                // slide distance is 0 and the first page appears with no animation.
                GeneratePageNumbers();
                _lastSelectedGroupPage = 0;
                OpenIslamicEncyclopediaGroupPage(0, 0, 0f);
                Singleton<UIDownloadContent>.Instance.Close();
                _UIEnsiklopedia.UIIslamicEncyclopediaMenu.Open();
                // The congratulation popup needs both the parent flag and the stored key; the key
                // is then deleted so the popup shows only once.
                if (Singleton<PlayerDataManager>.Instance.Parent.UnlockSomeIslamicEncyclopedias && PlayerPrefs.HasKey("FOundIslamicEncyclopedia"))
                {
                    UIUtility.ShowSelamatMeriahPopup(_UIHolder, "Kamu mendapat ensiklopedia islam baru!", null);
                    PlayerPrefs.DeleteKey("FOundIslamicEncyclopedia");
                    PlayerPrefs.Save();
                }
            }
        }

        private void OnLoadIslamicEncyclopediasProgressUpdated(float progress)
        {
            // Turns a 0 to 1 fraction into a whole percent out of 100, e.g. 0.375 gives 37.
            Singleton<UIDownloadContent>.Instance.UpdateProgress((int)(progress * 100f), 100);
        }

        private void OnIslamicEncycMenuClosed()
        {
            CleanIslamicEncycExplanationMemory();
        }

        private void GeneratePageNumbers()
        {
            if (!_hasGeneratePageNumber)
            {
                // Both totals are ceiling divisions, e.g. 23 entries give 23/10 = 2 plus 1 for the
                // remainder, so 3 pages, and 3 pages give 0 groups plus 1, so 1 group; 0 entries
                // give 0 pages and 0 groups.
                _totalPageNumber = Singleton<ContentDataManager>.Instance.IslamicEncyclopedias.Count / 10 + ((Singleton<ContentDataManager>.Instance.IslamicEncyclopedias.Count % 10 <= 0) ? 0 : 1);
                _totalPageGroup = _totalPageNumber / _pagePerGroupCount + ((_totalPageNumber % _pagePerGroupCount <= 0) ? 0 : 1);
                for (int i = 0; i < _totalPageNumber; i++)
                {
                    Button button = Object.Instantiate(_pageNumberBtnPrefab);
                    button.GetComponentInChildren<Text>().text = (i + 1).ToString();
                    SetPageNumberButtonAction(button, i, OpenIslamicEncyclopediaPage);
                    _UIEnsiklopedia.UIIslamicEncyclopediaMenu.AddPageNumberItem(button);
                }
                _hasGeneratePageNumber = true;
            }
        }

        /// <summary>
        /// Each button's closure captures its own index, so every button opens its own page.
        /// </summary>
        private void SetPageNumberButtonAction(Button button, int index, UnityAction<int> Action)
        {
            UIUtility.SetButtonAction(button, delegate
            {
                Action(index);
            });
        }

        private void OpenIslamicEncyclopediaPage(int pageNumber)
        {
            // The previous page's rows, queue and loaded bundles are cleared before anything else,
            // even when the request then slides or is dropped as busy.
            CleanIslamicEncycExplanationMemory();
            // Outside the current group the page is not built here: it slides to the next group
            // landing on index 0, or to the previous group landing on index 4. E.g. in group 1
            // (pages 5 to 9), page 10 opens group 2 index 0, which is page 10, and page 4 opens
            // group 0 index 4, which is page 4.
            if (pageNumber >= _lastSelectedGroupPage * _pagePerGroupCount + _pagePerGroupCount)
            {
                OpenIslamicEncyclopediaGroupPage(_lastSelectedGroupPage + 1, 0, _slidePageNumberDuration);
                return;
            }
            if (pageNumber < _lastSelectedGroupPage * _pagePerGroupCount)
            {
                OpenIslamicEncyclopediaGroupPage(_lastSelectedGroupPage - 1, 4, _slidePageNumberDuration);
                return;
            }
            // Checked after the group test, so a group slide that is in progress blocks building a
            // page.
            if (_isBusy)
            {
                return;
            }
            _isBusy = true;
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.ClearList();
            // Ten entries per page, clamped to the list length, e.g. page 2 of 23 entries shows
            // indices 20 to 22.
            int firstIndex = pageNumber * 10;
            int endIndex = firstIndex + 10;
            int i;
            IslamicEncyclopediaData islamicEncyclopediaData;
            UIIslamicEncyclopediaItem uIIslamicEncyclopediaItem;
            IslamicEncyclopediapProgress islamicEncyclopediaProgress;
            ArcProgress arcProgress;
            for (i = firstIndex; i < endIndex && i < Singleton<ContentDataManager>.Instance.IslamicEncyclopedias.Count; i++)
            {
                islamicEncyclopediaData = Singleton<ContentDataManager>.Instance.IslamicEncyclopedias[i];
                uIIslamicEncyclopediaItem = ObjectPoolExtensions.Spawn(_UIIslamicEncyclopediaEvenItem);
                // Bonus entries are always shown unlocked; others need both an unlocked arc and an
                // unlocked entry progress, and a missing progress counts as locked.
                if (islamicEncyclopediaData.Bonus)
                {
                    uIIslamicEncyclopediaItem.Init(i, islamicEncyclopediaData.Type, islamicEncyclopediaData.Name, islamicEncyclopediaData.SeasonTitle, islamicEncyclopediaData.EpisodeNumber, _islamicEncyclopediaUnlockBackground, _islamicEncyclopediaTypeIcons[(int)islamicEncyclopediaData.Type], ShowIslamicEncyclopediaIslam);
                }
                else
                {
                    islamicEncyclopediaProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetIslamicEncyclopediaProgress(islamicEncyclopediaData.MongoId);
                    arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(islamicEncyclopediaData.ArcMongoId);
                    if (arcProgress != null && !arcProgress.IsLock)
                    {
                        if (islamicEncyclopediaProgress != null && !islamicEncyclopediaProgress.IsLock)
                        {
                            uIIslamicEncyclopediaItem.Init(i, islamicEncyclopediaData.Type, islamicEncyclopediaData.Name, islamicEncyclopediaData.SeasonTitle, islamicEncyclopediaData.EpisodeNumber, _islamicEncyclopediaUnlockBackground, _islamicEncyclopediaTypeIcons[(int)islamicEncyclopediaData.Type], ShowIslamicEncyclopediaIslam);
                        }
                        else
                        {
                            // Arc open but entry locked: the popup says which episode and season
                            // unlock it.
                            uIIslamicEncyclopediaItem.Init(_islamicEncyclopediaLockBackground, _islamicEncyclopediaTypeIcons[3], GenerateShowHowToUnlockIslamicEncyclopediaPopup(islamicEncyclopediaData.EpisodeNumber, islamicEncyclopediaData.SeasonTitle));
                        }
                    }
                    else
                    {
                        // Arc locked: the popup names only the season.
                        uIIslamicEncyclopediaItem.Init(_islamicEncyclopediaLockBackground, _islamicEncyclopediaTypeIcons[3], GenerateShowHowToUnlockIslamicEncyclopediaPopup(islamicEncyclopediaData.SeasonTitle));
                    }
                }
                // Every row is queued and mapped, locked ones included, so each gets its
                // explanation loaded.
                _needloadIslamicEncycExplanation.Enqueue(islamicEncyclopediaData);
                // Add throws if two entries on one page share a MongoId.
                _islamicEncycItemDict.Add(islamicEncyclopediaData.MongoId, uIIslamicEncyclopediaItem);
                _UIEnsiklopedia.UIIslamicEncyclopediaMenu.AddItem(uIIslamicEncyclopediaItem);
            }
            int groupPage = pageNumber / _pagePerGroupCount;
            // The label is 1-based while pageNumber is 0-based.
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetPageNumber(pageNumber + 1, _totalPageNumber);
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SetPagingButtonsEnable(pageNumber, _totalPageNumber, groupPage, _totalPageGroup);
            Button buttonAt = _UIEnsiklopedia.UIIslamicEncyclopediaMenu.GetButtonAt(pageNumber);
            buttonAt.GetComponentInChildren<Text>().color = _selectedPageNumberTextColor;
            // The old button is reset to white only if one was selected and it is a different
            // page, so reselecting a page keeps its highlight.
            if (_lastSelectedPageNumber != -1 && _lastSelectedPageNumber != pageNumber)
            {
                buttonAt = _UIEnsiklopedia.UIIslamicEncyclopediaMenu.GetButtonAt(_lastSelectedPageNumber);
                buttonAt.GetComponentInChildren<Text>().color = Color.white;
            }
            _lastSelectedPageNumber = pageNumber;
            _UIEnsiklopedia.UIIslamicEncyclopediaMenu.ResetItemListScrollRect();
            // The busy flag is cleared before content loading starts, because explanations then
            // load in the background through callbacks.
            _isBusy = false;
            LoadIslamicEncycContent();
        }

        private UnityAction GenerateShowHowToUnlockIslamicEncyclopediaPopup(string seasonTitle)
        {
            // The returned closure captures the season title, so each locked row's popup names its
            // own season.
            return delegate
            {
                UIUtility.ShowInfoPopup(_UIHolder, $"Ensiklopedia ini hanya bisa diakses setelah pembelian {seasonTitle}", null);
            };
        }

        private UnityAction GenerateShowHowToUnlockIslamicEncyclopediaPopup(int episodeNumber, string seasonTitle)
        {
            return delegate
            {
                UIUtility.ShowInfoPopup(_UIHolder, $"Mainkan Episode {episodeNumber} {seasonTitle} untuk membuka Ensiklopedia ini!", null);
            };
        }

        private void OpenIslamicEncyclopediaGroupPage(int groupPage, int pageIndex, float slideDuration)
        {
            if (!_isBusy)
            {
                _isBusy = true;
                // The strip moves 250 units per group, against the direction of travel, e.g. from
                // group 0 to group 2 x is -500, and back one group it is +250.
                int groupsMoved = groupPage - _lastSelectedGroupPage;
                float x = -1 * groupsMoved * _pagePerGroupCount * 50;
                _UIEnsiklopedia.UIIslamicEncyclopediaMenu.SlidePageNumberScrollRect(x, slideDuration, delegate
                {
                    OnIslamicEncyclopediaPageSlideScrollCompleted(groupPage, pageIndex);
                });
                // Recorded at once, before the slide finishes, so range tests in
                // OpenIslamicEncyclopediaPage already use the target group.
                _lastSelectedGroupPage = groupPage;
            }
        }

        private void OnIslamicEncyclopediaPageSlideScrollCompleted(int groupPage, int pageIndex)
        {
            // The flag must be cleared first, because OpenIslamicEncyclopediaPage returns early
            // while it is set.
            _isBusy = false;
            // Absolute page from group and index, e.g. group 2 index 0 is page 10.
            OpenIslamicEncyclopediaPage(groupPage * _pagePerGroupCount + pageIndex);
        }

        private void ShowIslamicEncyclopediaIslam(int index)
        {
            Debug.LogFormat("Show index : {0}", index);
            // The index is the absolute list position passed to the row's Init, not a position
            // within the page.
            IslamicEncyclopediaData islamicEncyclopediaData = Singleton<ContentDataManager>.Instance.IslamicEncyclopedias[index];
            Singleton<AnalyticsManager>.Instance.OpenIslamicEncyclopedia(islamicEncyclopediaData.Id);
            UIIslamicEncyclopediaDetail uIIslamicEncyclopediaDetail = Resources.Load<UIIslamicEncyclopediaDetail>("UI/UI Islamic Encyclopedia Detail");
            uIIslamicEncyclopediaDetail = Object.Instantiate(uIIslamicEncyclopediaDetail);
            uIIslamicEncyclopediaDetail.Init();
            uIIslamicEncyclopediaDetail.transform.SetParent(_UIHolder, false);
            string text = null;
            MarketingIslamicEncyclopediaData marketingIslamicEncyclopediaData = MarketingContentData.Instance.GetMarketingIslamicEncyclopediaData(islamicEncyclopediaData.Id);
            // With no marketing data the detail window opens with a null explanation.
            if (marketingIslamicEncyclopediaData != null)
            {
                text = marketingIslamicEncyclopediaData.Explanation.text;
            }
            uIIslamicEncyclopediaDetail.Open(islamicEncyclopediaData.Name, text);
        }

        private void LoadIslamicEncycContent()
        {
            // Drains one queued entry at a time: offline entries are filled straight from
            // marketing data and the method recurses, while online ones start a bundle load and
            // return, and the chain resumes from its callback.
            if (_needloadIslamicEncycExplanation.Count > 0)
            {
                IslamicEncyclopediaData islamicEncyclopediaData = _needloadIslamicEncycExplanation.Dequeue();
                if (islamicEncyclopediaData.Online)
                {
                    LoadIslamicEncycContent(islamicEncyclopediaData);
                    return;
                }
                MarketingIslamicEncyclopediaData marketingIslamicEncyclopediaData = MarketingContentData.Instance.GetMarketingIslamicEncyclopediaData(islamicEncyclopediaData.Id);
                string explanation = null;
                if (marketingIslamicEncyclopediaData != null)
                {
                    explanation = marketingIslamicEncyclopediaData.Explanation.text;
                }
                // The queue and the map are filled for the same rows and cleared together, so the
                // entry's key is expected to be here.
                UIIslamicEncyclopediaItem uIIslamicEncyclopediaItem = _islamicEncycItemDict[islamicEncyclopediaData.MongoId];
                uIIslamicEncyclopediaItem.SetExplanation(explanation);
                LoadIslamicEncycContent();
            }
        }

        private void LoadIslamicEncycContent(IslamicEncyclopediaData data)
        {
            // The second callback passed is this class's parameterless overload, so that path also
            // goes on to the next queued entry.
            StartCoroutine(Singleton<AssetBundleManager>.Instance.LoadAssetBundle(data.AssetBundle, delegate
            {
                OnLoadIslamicEncycContentSuccess(data);
            }, LoadIslamicEncycContent, null, true));
        }

        private void OnLoadIslamicEncycContentSuccess(IslamicEncyclopediaData data)
        {
            // Recorded before the row check so the bundle is still unloaded later, even if the
            // page has changed meanwhile.
            _loadedIslamicEncycExplanation.Add(data);
            // The map may have been cleared by a page change while the bundle loaded; the row is
            // then gone and only the chain goes on.
            if (_islamicEncycItemDict.ContainsKey(data.MongoId))
            {
                string islamicEncyclopediaExplanation = Singleton<ContentDataManager>.Instance.GetIslamicEncyclopediaExplanation(data);
                UIIslamicEncyclopediaItem uIIslamicEncyclopediaItem = _islamicEncycItemDict[data.MongoId];
                uIIslamicEncyclopediaItem.SetExplanation(islamicEncyclopediaExplanation);
            }
            LoadIslamicEncycContent();
        }

        private void UnloadIslamicEnycContent()
        {
            // Unloads every bundle loaded for the current page, passing true as the second
            // argument.
            for (int i = 0; i < _loadedIslamicEncycExplanation.Count; i++)
            {
                IslamicEncyclopediaData data = _loadedIslamicEncycExplanation[i];
                Singleton<AssetBundleManager>.Instance.UnloadAssetBundle(data.AssetBundle, true);
            }
        }

        private void CleanIslamicEncycExplanationMemory()
        {
            // The bundles are unloaded first, because the list that records them is cleared in the
            // next steps.
            UnloadIslamicEnycContent();
            _needloadIslamicEncycExplanation.Clear();
            _loadedIslamicEncycExplanation.Clear();
            _islamicEncycItemDict.Clear();
        }

        private void OpenUIGeneralEncyclopediaMenu()
        {
            Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
            {
                OpenUIGeneralEncyclopediaMenu();
            };
            // Same opening sequence as the religious menu: retry reruns it, closing the download
            // window cancels it, and completion runs at once.
            Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
            _ignoreResultRequest = false;
            Singleton<UIDownloadContent>.Instance.OnClosed = delegate
            {
                CancelRequest();
            };
            OnLoadGeneralEncyclopediasCompleted();
        }

        private void OnLoadGeneralEncyclopediasCompleted()
        {
            if (!_ignoreResultRequest)
            {
                Singleton<AnalyticsManager>.Instance.CurrentPage("Trivia");
                GenerateGeneralEncyclopediaItems();
                _UIEnsiklopedia.UIGeneralEncyclopediaMenu.ResetItemListScrollRect();
                Singleton<UIDownloadContent>.Instance.Close();
                _UIEnsiklopedia.UIGeneralEncyclopediaMenu.Open();
                // As with the religious menu, the popup needs the flag and the stored key, and the
                // key is deleted so it shows once.
                if (Singleton<PlayerDataManager>.Instance.Parent.UnlockSomeGeneralEncyclopedias && PlayerPrefs.HasKey("FoundGeneralEncyclopedia"))
                {
                    UIUtility.ShowSelamatMeriahPopup(_UIHolder, "Kamu mendapat ensiklopedia umum baru!", null);
                    PlayerPrefs.DeleteKey("FoundGeneralEncyclopedia");
                    PlayerPrefs.Save();
                }
            }
        }

        private void OnLoadGeneralEncyclopediasProgressUpdated(float progress)
        {
            Singleton<UIDownloadContent>.Instance.UpdateProgress((int)(progress * 100f), 100);
        }

        private void GenerateGeneralEncyclopediaItems()
        {
            // If rows already exist from an earlier opening they are reused, and every trivia
            // entry is only requeued so its icon loads again.
            if (!_UIEnsiklopedia.UIGeneralEncyclopediaMenu.IsEmpty)
            {
                for (int i = 0; i < Singleton<ContentDataManager>.Instance.Trivia.Count; i++)
                {
                    TriviaData item = Singleton<ContentDataManager>.Instance.Trivia[i];
                    _needLoadTriviumContent.Enqueue(item);
                }
            }
            else
            {
                // The prefab is loaded once, outside the loop, and cloned for each trivia entry.
                UIGeneralEncyclopediaItem itemPrefab = Resources.Load<UIGeneralEncyclopediaItem>("UI/UI General Encyclopedia Item");
                for (int j = 0; j < Singleton<ContentDataManager>.Instance.Trivia.Count; j++)
                {
                    TriviaData triviaData = Singleton<ContentDataManager>.Instance.Trivia[j];
                    UIGeneralEncyclopediaItem generalEncyclopediaItem = Object.Instantiate(itemPrefab);
                    // The lock rules match the religious list: bonus is open, otherwise arc and
                    // entry progress must both be unlocked; locked rows use the Off visuals and
                    // the religious unlock popups.
                    if (triviaData.Bonus)
                    {
                        // The row's list index j is captured for its detail popup.
                        generalEncyclopediaItem.Init(true, triviaData.Name, _magniferGeneralEncycOn, _titleBoxBackgroundGeneralEncycOn, _generalBgGeneralEncycOn, _textColorGeneralEncycOn, GeneretOpenGeneralEncyclopediaPopupDetail(j));
                    }
                    else
                    {
                        TriviumProgress triviumProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetTriviumProgress(triviaData.MongoId);
                        ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(triviaData.ArcMongoId);
                        if (arcProgress != null && !arcProgress.IsLock)
                        {
                            if (triviumProgress != null && !triviumProgress.IsLock)
                            {
                                generalEncyclopediaItem.Init(true, triviaData.Name, _magniferGeneralEncycOn, _titleBoxBackgroundGeneralEncycOn, _generalBgGeneralEncycOn, _textColorGeneralEncycOn, GeneretOpenGeneralEncyclopediaPopupDetail(j));
                            }
                            else
                            {
                                generalEncyclopediaItem.Init(false, triviaData.Name, _magniferGeneralEncycOff, _titleBoxBackgroundGeneralEncycOff, _generalBgGeneralEncycOff, _textColorGeneralEncycOff, GenerateShowHowToUnlockIslamicEncyclopediaPopup(triviaData.EpisodeNumber, triviaData.SeasonTitle));
                            }
                        }
                        else
                        {
                            generalEncyclopediaItem.Init(false, triviaData.Name, _magniferGeneralEncycOff, _titleBoxBackgroundGeneralEncycOff, _generalBgGeneralEncycOff, _textColorGeneralEncycOff, GenerateShowHowToUnlockIslamicEncyclopediaPopup(triviaData.SeasonTitle));
                        }
                    }
                    // Add throws on a duplicate MongoId, or if rows are rebuilt while the map
                    // still holds entries from before.
                    _triviumItemDict.Add(triviaData.MongoId, generalEncyclopediaItem);
                    _needLoadTriviumContent.Enqueue(triviaData);
                    _UIEnsiklopedia.UIGeneralEncyclopediaMenu.AddItem(generalEncyclopediaItem.transform);
                }
            }
            // Runs for both branches, so icons load whether rows were just built or reused.
            LoadTriviumContent();
        }

        private UnityAction GeneretOpenGeneralEncyclopediaPopupDetail(int index)
        {
            // Captures the index, so each row opens its own trivia entry.
            return delegate
            {
                ShowGeneralEncyclopedia(index);
            };
        }

        private void ShowGeneralEncyclopedia(int index)
        {
            TriviaData triviaData = Singleton<ContentDataManager>.Instance.Trivia[index];
            MarketingTriviumData marketingTriviumData = MarketingContentData.Instance.GetMarketingTriviumData(triviaData.Id);
            // With no marketing data the detail opens with empty text and no icon, whereas the
            // religious detail gets null text.
            string content = string.Empty;
            Sprite icon = null;
            if (marketingTriviumData != null)
            {
                content = marketingTriviumData.Explanation.text;
                icon = marketingTriviumData.Icon;
            }
            Singleton<AnalyticsManager>.Instance.OpenTrivium(triviaData.Id);
            UIGeneralEncyclopediaDetail uIGeneralEncyclopediaDetail = Resources.Load<UIGeneralEncyclopediaDetail>("UI/UI General Encyclopedia Detail");
            uIGeneralEncyclopediaDetail = Object.Instantiate(uIGeneralEncyclopediaDetail);
            uIGeneralEncyclopediaDetail.Init();
            uIGeneralEncyclopediaDetail.transform.SetParent(_UIHolder, false);
            uIGeneralEncyclopediaDetail.Open(triviaData.Name, content, icon);
        }

        private void LoadTriviumContent()
        {
            // Same one-at-a-time chain as the religious list: offline entries take their icon from
            // marketing data and recurse, and online ones wait for a bundle load.
            if (_needLoadTriviumContent.Count > 0)
            {
                TriviaData triviaData = _needLoadTriviumContent.Dequeue();
                if (triviaData.Online)
                {
                    LoadTriviumContent(triviaData);
                    return;
                }
                MarketingTriviumData marketingTriviumData = MarketingContentData.Instance.GetMarketingTriviumData(triviaData.Id);
                Sprite icon = null;
                if (marketingTriviumData != null)
                {
                    icon = marketingTriviumData.Icon;
                }
                UIGeneralEncyclopediaItem uIGeneralEncyclopediaItem = _triviumItemDict[triviaData.MongoId];
                uIGeneralEncyclopediaItem.SetIcon(icon);
                LoadTriviumContent();
            }
        }

        private void LoadTriviumContent(TriviaData data)
        {
            // The parameterless overload is passed as the second callback, so that path also moves
            // on to the next queued trivia.
            StartCoroutine(Singleton<AssetBundleManager>.Instance.LoadAssetBundle(data.AssetBundle, delegate
            {
                OnLoadTriviumContentSuccess(data);
            }, LoadTriviumContent, null, true));
        }

        private void OnLoadTriviumContentSuccess(TriviaData data)
        {
            // For online trivia the icon comes from ContentDataManager once its bundle has loaded,
            // not from marketing data.
            Sprite triviumIcon = Singleton<ContentDataManager>.Instance.GetTriviumIcon(data);
            // As on the religious path, the item is only filled if the trivia map still holds the
            // entry when the bundle finishes.
            if (_triviumItemDict.ContainsKey(data.MongoId))
            {
                UIGeneralEncyclopediaItem uIGeneralEncyclopediaItem = _triviumItemDict[data.MongoId];
                uIGeneralEncyclopediaItem.SetIcon(triviumIcon);
            }
            LoadTriviumContent();
        }

        private void UnloadTriviumContent()
        {
        }

        private void OnGeneralEncycMenuClosed()
        {
            CleanGeneralEncycContentMemory();
        }

        private void CleanGeneralEncycContentMemory()
        {
            // Only the pending queue is cleared here; rows and the trivia map stay until the root
            // UI closes.
            UnloadTriviumContent();
            _needLoadTriviumContent.Clear();
        }

        private void CancelRequest()
        {
            // Set first, so any completion handler that runs afterwards returns without building
            // the menu.
            _ignoreResultRequest = true;
            if (DownloadCoroutine != null)
            {
                Debug.Log("CancelRequest Success");
                StopCoroutine(DownloadCoroutine);
                DownloadCoroutine = null;
            }
            // Loading in ContentDataManager is stopped only if it reports that a load is running.
            if (Singleton<ContentDataManager>.Instance.IsLoadingContent)
            {
                Singleton<ContentDataManager>.Instance.StopLoadContent();
            }
        }
    }
}
