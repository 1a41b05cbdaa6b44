/*
 * Builds and drives the comic selection menu: it instantiates the menu from a prefab, adds one
 * list item per comic from the content data, and marks each item playable or locked from the
 * child's arc and comic progress. Item icons are then filled one at a time from a queue, either
 * from marketing data for offline comics or by loading the comic's UI asset bundle, with the next
 * load chained from that load's callbacks. Choosing a playable item opens a download dialog,
 * stores the comic in game data and loads its scene. Closing that dialog cancels pending work
 * through a shared ignore flag, and closing the menu clears the item map, the queue and the
 * in-flight set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using PlayerProgress = GARRETRA.Data.PlayerProgress;
using LansaRen.Core.Base;
using LansaRen.Networking.REST;
using GARRETRA.Utility;
using GARRETRA.MarketingTool;
using GARRETRA.AssetBundleSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace GARRETRA
{
	public class ComicMenuManager : Singleton<ComicMenuManager>
	{
		[SerializeField]
		private RectTransform		_UIHolder;
		[SerializeField]
		private UIComic				_UIComicPrefab;
		/// <summary>
		/// Holds the premium confirmation created by ShowGetPremiumPopup, so the VIP request
		/// callback can close this same dialog once the request succeeds.
		/// </summary>
		private UIConfirm			_UIConfirmGetPremium;
		[SerializeField]
		private UIGeneralEncyclopediaItem		_UIComicItemPrefab;
		[SerializeField]
		private UIConfirm			_UIConfirm;
		[SerializeField]
		private UIInfo				_UIInfo;
		[SerializeField]
		private UISelamatMeriah				_UISelamatMeriah;


		[Header("Comic View")]
		[SerializeField]
		private Sprite				_bookIconOn;
		[SerializeField]
		private Sprite				_bookIconOff;
		[SerializeField]
		private Sprite				_titleBgOn;
		[SerializeField]
		private Sprite				_titleBgOff;
		[SerializeField]
		private Color				_tintColorOn;
		[SerializeField]
		private Color				_tintColorOff;
		[SerializeField]
		private Color				_textColorOn;
		[SerializeField]
		private Color				_textColorOff;

		private UIComic				_UIComic;

		public UnityAction OnOpened;
		public UnityAction OnClosed;

		/// <summary>
		/// Comics whose item icon still has to be set; LoadUI takes them front to back.
		/// </summary>
		private Queue<ComicData>	_needLoadedUI 				= new Queue<ComicData>();
		/// <summary>
		/// UI bundle names with a load in flight; a name in this set is not requested again until
		/// its completion or failure callback removes it.
		/// </summary>
		private HashSet<string>		_currentDownloadedUI		= new HashSet<string>();

        /// <summary>
        /// Maps each comic's MongoId to its list item so icon loads can find the item; filled in
        /// OpenUIComic and cleared when the menu closes.
        /// </summary>
        Dictionary<string, UIGeneralEncyclopediaItem> _UIDict = new Dictionary<string, UIGeneralEncyclopediaItem>();


        /// <summary>
        /// Drops references to prefabs, sprites, dialogs and collections when the singleton is
        /// destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _UIHolder = null;
            _UIComicPrefab = null;
            _UIComicItemPrefab = null;
            _UIConfirm = null;
            _UIInfo = null;
            _UISelamatMeriah = null;
            _bookIconOn = null;
            _bookIconOff = null;
            _titleBgOn = null;
            _titleBgOff = null;
            _needLoadedUI = null;
            _currentDownloadedUI = null;
            _UIDict = null;

            _UIConfirmGetPremium = null;
            _UIComic = null;
        }

        public void OpenUIComic()
		{
			AnalyticsManager.Instance.CurrentPage("Comic");

			_UIComic = Instantiate(_UIComicPrefab);
			_UIComic.Init();
			_UIComic.OnClosed = OnOpenUIComicClosed;
			_UIComic.OnOpened = OnOpened;

			_UIComic.transform.SetParent(_UIHolder.transform, false);

			// One item is made per comic, in the content list's order, so the index handed to
			// GenerateLoadComic addresses the same entry in ContentDataManager's list.
			for(int i = 0; i < ContentDataManager.Instance.Comics.Count; i++)
			{
				ComicData comicData = ContentDataManager.Instance.Comics[i];
				UIGeneralEncyclopediaItem item	= Instantiate(_UIComicItemPrefab);

				Debug.LogFormat("unlock some comics : {0}", PlayerDataManager.Instance.Parent.UnlockSomeComics);

				// Bonus comics are always playable; any other comic needs an existing, unlocked
				// arc progress and then an existing, unlocked comic progress. A locked comic in an
				// open arc points to the episode that unlocks it, while a missing or locked arc
				// points to buying the season.
				if(comicData.Bonus)
					item.Init(true, comicData.Title, _bookIconOn, _titleBgOn, _tintColorOn, _textColorOn, GenerateLoadComic(i));
				else
				{
					PlayerProgress.ComicProgress comic = PlayerDataManager.Instance.Parent.PlayingChild.GetComicProgress(comicData.MongoId);
					PlayerProgress.ArcProgress arc = PlayerDataManager.Instance.Parent.PlayingChild.GetArcProgress(comicData.ArcMongoId);
					if(arc != null && !arc.IsLock)
					{
						if(comic != null && !comic.IsLock)
							item.Init(true, comicData.Title, _bookIconOn, _titleBgOn, _tintColorOn, _textColorOn, GenerateLoadComic(i));	
						else
							item.Init(false, comicData.Title, _bookIconOff, _titleBgOff, _tintColorOff, _textColorOff, GenerateShowHowToUnlockComicPopup(comicData.EpisodeNumber, comicData.SeasonTitle));
					}
					else
						item.Init(false, comicData.Title, _bookIconOff, _titleBgOff, _tintColorOff, _textColorOff, GenerateShowHowToUnlockComicPopup(comicData.SeasonTitle));
				}


				// Dictionary.Add throws if a MongoId is already present, so each comic needs a
				// distinct MongoId, and the map must be empty, as CleanUIComicMemory leaves it,
				// before the menu opens again.
				_UIDict.Add(comicData.MongoId, item);
				_UIComic.AddItem(item.GetComponent<RectTransform>());

				_needLoadedUI.Enqueue(comicData);
			}

			_UIComic.ResetItemListScrollRect();
			_UIComic.Open();

			// The congratulation popup needs both the parent's flag and the FoundComic key;
			// deleting and saving the key makes it appear only once.
			if(PlayerDataManager.Instance.Parent.UnlockSomeComics && PlayerPrefs.HasKey("FoundComic"))
			{
				UISelamatMeriah uiPopup = Instantiate(_UISelamatMeriah);
				uiPopup.transform.SetParent(_UIHolder, false);
				uiPopup.Init();
				uiPopup.Open("Kamu mendapat kisah teladan baru!");

				PlayerPrefs.DeleteKey("FoundComic");
				PlayerPrefs.Save();
			}
			// The icon chain starts only after every comic has been queued and mapped.
			LoadUI();
		}

		/// <summary>
		/// Runs when the menu reports it closed: per-menu state is cleared first, then OnClosed
		/// listeners are notified.
		/// </summary>
		private void OnOpenUIComicClosed()
		{
			CleanUIComicMemory();
			if(OnClosed != null)
				OnClosed();
		}

		private void CleanUIComicMemory()
		{
			UnloadUI();
			_UIDict.Clear();

			_needLoadedUI.Clear();
			_currentDownloadedUI.Clear();
		}

		private void OnLoadComicCompleted()
		{
		}

		private void OnLoadComicProgressUpdated(float progress)
		{
			// Scales a 0 to 1 progress to a percent by truncation: 0.456 becomes 45 out of 100.
			UIDownloadContent.Instance.UpdateProgress((int)(progress * 100), 100);
		}

		private void ShowGetPremiumPopup(string contentName)
		{
			_UIConfirmGetPremium = Instantiate(_UIConfirm);
			_UIConfirmGetPremium.transform.SetParent(_UIHolder, false);
			_UIConfirmGetPremium.Init();
			_UIConfirmGetPremium.SetYesButtonAction(SendGetPremiumRequest);

			_UIConfirmGetPremium.Open(Constants.UpsKontenPremium(contentName));
		}

		private void SendGetPremiumRequest()
		{
			UIDownloadContent.Instance.Open("Mengirim Data", false, true);

			SendVipRequest vipRequest = new SendVipRequest();
			vipRequest.OnCompleted = OnSendVipRequestCompleted;
			vipRequest.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id);
		}

		private void OnSendVipRequestCompleted(BaseActionResult result)
		{
			UIDownloadContent.Instance.Close();
			// An ErrorCode of 0 counts as success; any other code leaves the premium dialog open
			// and shows the code in the message, so code 5 ends the text with Error: 2 5.
			if(result.ErrorCode == 0)
			{
				_UIConfirmGetPremium.Close();
				ShowPopupInfo("Kamu baru saja mengirimkan permintaan VIP ke orang tuamu. Ayo beritahu orangtuamu untuk cek permintaannya!");
			}

			else
			{
				UIErrorMessage.Instance.Open("Permintaanmu gagal dikirim. Periksa kembali koneksi internetmu\nError: 2 " + result.ErrorCode);
			}
		}

		private bool _ignoreResultRequest = false;
		private void LoadComic(int index)
		{
			// Does nothing while the main menu has actions disabled, which OnLoadComicSuccess sets
			// before switching scenes.
			if(!MainMenuManager.Instance.EnabledAction) return;

			Debug.Log("Comic : " + index);

			ComicData comicData = ContentDataManager.Instance.Comics[index];

			if(comicData != null)
			{
				// The connection dialog's retry reruns this method with the same index.
				UIGeneral.Instance.Connection.OnRetry = () => {
					LoadComic(index);
				};
				UIDownloadContent.Instance.Open("Menyiapkan Konten", true, true);
				// Reset so this request's results are honored; closing the download dialog calls
				// CancelRequest, which sets the flag again.
				_ignoreResultRequest = false;
				UIDownloadContent.Instance.OnClosed = () => {
					CancelRequest();
				};

				StartCoroutine(OnLoadComicSuccess(comicData));
			}
		}

		private IEnumerator OnLoadComicSuccess(ComicData comic)
		{
			// The check runs as the coroutine starts, before its first yield. Disabling actions
			// before waiting a frame blocks further LoadComic calls while the scene switch is
			// prepared.
			if(!_ignoreResultRequest)
			{
				MainMenuManager.Instance.EnabledAction = false;
				yield return null;

				GameData.Instance.CurrentComic = comic;
				// Records the current scene's name in NextSceneLoaded before the comic scene is
				// requested.
				GameData.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;

				// Per-menu state is cleared before the comic scene load is started.
				CleanUIComicMemory();
				UIGeneral.Instance.Loading.LoadScene(comic.SceneName);
			}
		}

		private void OnLoadAssetBundleFail()
		{
			// Ignored after CancelRequest; otherwise the progress dialog is swapped for the
			// connection dialog with a close button, whose retry runs LoadComic again.
			if(!_ignoreResultRequest)
			{
				UIDownloadContent.Instance.Close();
				UIGeneral.Instance.Connection.Open(true);
			}
		}

		private void OnProgressUpdate(float progress)
		{
			// Clamped first, so 1.3 reports 100 and -0.2 reports 0.
			progress = Mathf.Clamp01(progress);
			UIDownloadContent.Instance.UpdateProgress((int)(progress * 100), 100);
		}

		private void ShowPopupInfo(string message)
		{
			UIInfo info = Instantiate<UIInfo>(_UIInfo);
			info.transform.SetParent(_UIHolder, false);
			info.Open(message);
		}

		/// <summary>
		/// Each generator captures its arguments in the returned closure, so every locked item
		/// shows its own episode and season.
		/// </summary>
		private UnityAction GenerateShowHowToUnlockComicPopup(int episodeNumber, string seasonTitle)
		{
			return () => 
			{
				ShowPopupInfo(string.Format("Mainkan Episode {0} {1} untuk membuka kisah teladan ini!", episodeNumber.ToString(), seasonTitle));
			};
		} 

        private UnityAction GenerateShowHowToUnlockComicPopup(string seasonTitle)
        {
            return () =>
            {
                ShowPopupInfo(string.Format("Kisah ini hanya bisa diakses setelah pembelian {0}", seasonTitle));
            };
        }

		/// <summary>
		/// Passing index through a method gives each closure its own copy; capturing the for loop's
		/// i directly would share one variable, and every item would see its final value.
		/// </summary>
		private UnityAction GenerateLoadComic(int index)
		{
			return () => {LoadComic(index); } ;
		}

		/// <summary>
		/// Takes one comic per call. Offline comics get their icon from marketing data, or null
		/// when none exists, and recurse at once; online comics start a UI bundle load whose
		/// completion or failure callback calls LoadUI again, so bundle loads run one after
		/// another.
		/// </summary>
		private void LoadUI()
		{
			if(_needLoadedUI.Count > 0)
			{
				ComicData data = _needLoadedUI.Dequeue();
				if(data.Online)
				{
					// A name already in flight is only logged, and this call then returns without
					// taking the next entry.
					if(_currentDownloadedUI.Contains(data.AssetBundleNameForUI.Name))
					{
						Debug.LogWarningFormat("UI : {0} downloading", data.MongoId);
					}
					else
					{
						Debug.LogFormat("Load Mini Game UI : {0}", data.MongoId);
						_currentDownloadedUI.Add(data.AssetBundleNameForUI.Name);

                        StartCoroutine(AssetBundleManager.Instance.LoadAssetBundle
                        (
                            data.AssetBundleNameForUI,
                            () => OnLoadUICompleted(data),
                            () => OnLoadUIFailed(data)
                        ));
                    }
				}
				else
				{
					Sprite sprite = null;
					MarketingComicData mkt = MarketingContentData.Instance.GetMarketingComicData(data.Id);
					if(mkt != null)
					{
						sprite = mkt.Icon;
					}

					// The indexer throws if the MongoId is missing; OpenUIComic maps every comic
					// it queues.
					UIGeneralEncyclopediaItem item = _UIDict[data.MongoId];
					item.SetIcon(sprite);

					LoadUI();
				}
			}
		}

		private void OnLoadUICompleted(ComicData data)
		{
			// Returns early when no menu instance is held or the item is gone from the map; these
			// returns leave the name in _currentDownloadedUI and do not continue the queue.
			if(_UIComic == null) return;
			// The bundle is read back from the manager by name, and its sprite asset named icon
			// becomes the item's icon.
			AssetBundle assetBundle 	= AssetBundleManager.Instance.GetAssetBundle(data.AssetBundleNameForUI.Name);
			Sprite icon 				= assetBundle.LoadAsset<Sprite>("icon");
			UIGeneralEncyclopediaItem item;
			if(!_UIDict.TryGetValue(data.MongoId, out item)) return;
			item.SetIcon(icon);

			_currentDownloadedUI.Remove(data.AssetBundleNameForUI.Name);
			LoadUI();
		}

		private void OnLoadUIFailed(ComicData data)
		{
			Debug.LogErrorFormat("Failed download {0} UI", data.MongoId);
			// A failed load still frees the name and moves on, so one bad bundle does not stop the
			// rest; that item keeps its current icon.
			_currentDownloadedUI.Remove(data.AssetBundleNameForUI.Name);
			LoadUI();
		}

		private void UnloadUI()
		{

		}

		private IEnumerator _downloaderIE;
		private void CancelRequest()
		{
			// The flag is set first so any pending OnLoadComicSuccess or OnLoadAssetBundleFail
			// ignores its result; then any active coroutine, bundle download and content load are
			// stopped.
			_ignoreResultRequest = true;
			if(_downloaderIE != null)
			{
				Debug.Log("CancelRequest Success");
				StopCoroutine(_downloaderIE);
				_downloaderIE = null;
			}
			if(AssetBundleManager.Instance.IsDownloading)
			{
				AssetBundleManager.Instance.StopDownload();
			}
			if(ContentDataManager.Instance.IsLoadingContent)
			{
				ContentDataManager.Instance.StopLoadContent();
			}
		}
	}
}
