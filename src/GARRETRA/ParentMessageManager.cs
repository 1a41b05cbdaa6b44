/*
 * Keeps the playing child's parent messages in step with the server and shows them in an inbox
 * popup. While syncing, Update sends a GetParentNews request right after StartSync and again each
 * time the Timer count passes _syncDuration. Only one request is in flight at a time, because
 * _getParentNews stays set until its completion handler clears it. Opening the inbox stops
 * syncing, marks messages read and spawns one item per news entry; closing the inbox restarts
 * syncing. A Semangat item downloads its icon and then opens a detail view, from which the message
 * can be deleted locally and on the server.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LansaRen.Core.Base;
using System.Collections;
using System.Collections.Generic;
using LansaRen.PHPServerConn.HttpRequest.User;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;

using GARRETRA.Data;

namespace GARRETRA {

  public class ParentMessageManager : Singleton<ParentMessageManager> {

    [SerializeField]
    private UIParentMessage _UIPrefab;
    [SerializeField]
    private RectTransform _UIHolder;

    [SerializeField]
    private RectTransform _totalNewParentMessageHolder;
    [SerializeField]
    private Button _parentMessageButton;

    [Header("Prefab")]
    [SerializeField]
    private UIParentMessageItem[] _itemPrefabs;
    /// <summary>
    /// This is compared with _timer.Counter in Update to space out repeated fetches.
    /// </summary>
    [SerializeField]
    private float _syncDuration = 600f;
    [SerializeField]
    private UIParentMessageDetail _itemSemangat;

    private Dictionary<ParentNewsData, UIParentMessageItem> _UIItemsDict = new Dictionary<ParentNewsData, UIParentMessageItem>();

    private IEnumerator DownloadCoroutine;

    // **** Volatile ****
    private UIParentMessage _UI;
    private GetParentNewsRequest _getParentNews;
    private SetParentNewsReadRequest _setParentNewsRead;
    private DeleteParentNewsRequest _deleteParentNews;
    /// <summary>
    /// This is true between StartSync and StopSync. Completion results that arrive while it is
    /// false are ignored.
    /// </summary>
    private bool _sync;
    private Timer _timer;
    /// <summary>
    /// While this is false, the first fetch since StartSync hasn't been sent, so Update fetches
    /// without waiting on the timer.
    /// </summary>
    private bool _firstTimeSync;

    protected override void Awake() {
      base.Awake();
      Utility.UIUtility.SetButtonAction(_parentMessageButton, OpenUI);
      // The Timer must be on the same GameObject, since StartSync and Update use it without a null
      // check.
      _timer = GetComponent<Timer>();
    }

    private void Update() {
      if(_sync) {
        // For example, after StartSync the next frame fetches at once. SendGetParentNews then sets
        // _firstTimeSync and stops the timer, and the completion handler resets and resumes it, so
        // the next fetch comes once Counter exceeds 600.
        if(!_firstTimeSync || _timer.Counter > _syncDuration) {
          if (_getParentNews == null) {
            SendGetParentNews();
          }
        }
      }
    }

    protected override void OnDestroy() {
      base.OnDestroy();

      _UIPrefab = null;
      _UIHolder = null;

      _totalNewParentMessageHolder = null;
      _parentMessageButton = null;

      _itemPrefabs = null;

      _itemSemangat = null;

      _UIItemsDict = null;

      DownloadCoroutine = null;

      _UI = null;
      _getParentNews = null;
      _setParentNewsRead = null;
      _deleteParentNews = null;

      _timer = null;
    }

    [ContextMenu("Open UI")]
    public void OpenUI() {
      // Unity's == also treats a destroyed popup as null, so the inbox can reopen once the old one
      // is gone.
      if(_UI != null) {
        return;
      }
      AnalyticsManager.Instance.CurrentPage("Inbox");
      UIParentMessageItem[] parentMessageItems = SpawnParentMessageItems();
      _UI = Instantiate<UIParentMessage>(_UIPrefab);
      _UI.transform.SetParent(_UIHolder, false);
      _UI.OnClosed = OnUIParentMessageClosed;
      _UI.OnOpened = OnUIParentMessageOpened;
      _UI.Init();
      _UI.Open(parentMessageItems);

      // After StopSync, a fetch still in flight is discarded by OnGetParentNewsCompleted.
      StopSync();
      SendSetParentNewsRead();
    }

    private void OnUIParentMessageOpened() {
      MainMenuManager.Instance.HideMainMenu();
    }

    private void OnUIParentMessageClosed() {
      MainMenuManager.Instance.ShowMainMenu();
      StartSync();
    }

    [ContextMenu("Start Sync")]
    public void StartSync() {
      if(_sync) {
        return;
      }
      _sync = true;
      _timer.ResetTimer();
      _timer.StartCountUp();
      _firstTimeSync = false;
    }

    [ContextMenu("Stop Sync")]
    public void StopSync() {
      if(!_sync) {
        return;
      }
      _sync = false;
      _timer.StopTimer();
    }

    /// <summary>
    /// The dictionary maps each news entry to its item so that deletion can find and destroy the
    /// right item. Entries must be distinct keys, or Add throws. Semangat uses prefab 0 and
    /// every other type uses prefab 1.
    /// </summary>
    private UIParentMessageItem[] SpawnParentMessageItems() {
      _UIItemsDict.Clear();
      // The array has one slot per news entry, in list order, and is filled fully by the loop.
      UIParentMessageItem[] result = new UIParentMessageItem[PlayerDataManager.Instance.Parent.PlayingChild.ParentNews.Count];
      for(int a = 0; a < result.Length; a++) {
        if(PlayerDataManager.Instance.Parent.PlayingChild.ParentNews[a].Type == ParentNewsData.ParentNewsType.Semangat) {
          UIParentMessageItem parentMessageItem = Instantiate<UIParentMessageItem>(_itemPrefabs[0]);
          parentMessageItem.Init(PlayerDataManager.Instance.Parent.PlayingChild.ParentNews[a], OpenSemangatMessage);
          result[a] = parentMessageItem;
          _UIItemsDict.Add(PlayerDataManager.Instance.Parent.PlayingChild.ParentNews[a], parentMessageItem);
        }
        else {
          UIParentMessageItem parentMessageItem = Instantiate<UIParentMessageItem>(_itemPrefabs[1]);
          parentMessageItem.Init(PlayerDataManager.Instance.Parent.PlayingChild.ParentNews[a], OpenMisiKhususMessage);
          result[a] = parentMessageItem;
          _UIItemsDict.Add(PlayerDataManager.Instance.Parent.PlayingChild.ParentNews[a], parentMessageItem);
        }
      }
      return result;
    }

    private void OpenSemangatMessage(ParentNewsData parentNews) {
      AnalyticsManager.Instance.OpenSemangatMessage();
      UIDownloadContent.Instance.Open("Menyiapkan Konten", false, true);
      // If the overlay is closed before the download finishes, this handler stops the coroutine.
      UIDownloadContent.Instance.OnClosed = () => {
        StopCoroutine(DownloadCoroutine);
        DownloadCoroutine = null;
      };
      // A 150x150 texture is the starting size for the icon.
      DownloadCoroutine = DownloadIconUrl(parentNews, 150, 150);
      StartCoroutine(DownloadCoroutine);
    }

    private void OpenMisiKhususMessage(ParentNewsData parentNews) {}

    private void DeleteMessage(ParentNewsData parentNews) {
      Debug.LogFormat("Delete message : {0}", parentNews.Id);
      // The index is taken before DeleteParentNews removes the entry.
      bool isLastContent = PlayerDataManager.Instance.Parent.PlayingChild.ParentNews.IndexOf(parentNews) == PlayerDataManager.Instance.Parent.PlayingChild.ParentNews.Count - 1;
      PlayerDataManager.Instance.Parent.PlayingChild.DeleteParentNews(parentNews);
      // The indexer throws if this entry has no item from the current spawn.
      UIParentMessageItem parentMessageItem = _UIItemsDict[parentNews];
      _UIItemsDict.Remove(parentNews);
      Destroy(parentMessageItem.gameObject);

      // No OnCompleted handler is set, so the server result isn't checked here.
      _deleteParentNews = new DeleteParentNewsRequest();
      _deleteParentNews.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id, parentNews.Id);

      _UI.SyncScroll();
    }

    private IEnumerator DownloadIconUrl(ParentNewsData parentNews, int width, int height) {
      WWW www = new WWW(parentNews.IconUrl);
      yield return www;
      // On error the detail view still opens, with the icon left as it was.
      if (string.IsNullOrEmpty(www.error)) {
        Texture2D texture2D = new Texture2D(width, height, TextureFormat.DXT5, false);
        // LoadImageIntoTexture resizes the texture to the downloaded image, so the 150x150 size is
        // only a starting value.
        www.LoadImageIntoTexture(texture2D);
        parentNews.Icon = texture2D;
      } else {
        Debug.LogErrorFormat("Failed download icon : {0}", www.error);
      }
      // OnClosed is cleared before Close, so closing the overlay here doesn't run StopCoroutine on
      // this coroutine.
      UIDownloadContent.Instance.OnClosed = null;
      UIDownloadContent.Instance.Close();

      UIParentMessageDetail parentMessageDetail = Instantiate<UIParentMessageDetail>(_itemSemangat);
      parentMessageDetail.transform.SetParent(_UIHolder.transform, false);
      parentMessageDetail.Init(parentNews, DeleteMessage);
      parentMessageDetail.Open(parentNews);
      DownloadCoroutine = null;
    }

    private void SendGetParentNews() {
      if (!_firstTimeSync) {
        _firstTimeSync = true;
      }
      // The timer is paused while the request is pending, so the next interval counts from
      // completion.
      _timer.StopTimer();
      _getParentNews = new GetParentNewsRequest();
      _getParentNews.OnCompleted = OnGetParentNewsCompleted;
      _getParentNews.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id);
    }

    private void SendSetParentNewsRead() {
      // When there are no new messages, no request is sent and the badge is left as it is.
      if (PlayerDataManager.Instance.Parent.PlayingChild.TotalNewMessages == 0) {
        return;
      }
      _setParentNewsRead = new SetParentNewsReadRequest();
      _setParentNewsRead.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id);

      // The badge is hidden and the local count zeroed at once, without waiting for the server
      // reply.
      _totalNewParentMessageHolder.gameObject.SetActive(false);

      PlayerDataManager.Instance.Parent.PlayingChild.UpdateParentNews(0);
    }

    private void OnGetParentNewsCompleted(ParentNewsResult result) {
      // Cleared first, so Update can send again even when the result is ignored.
      _getParentNews = null;
      if (_sync) {
        // A non-zero code keeps the earlier news list but still restarts the timer, so the fetch
        // is retried after another interval.
        if(result.ErrorCode == 0) {
          ParentNewsData[] response = new ParentNewsData[result.NewsList.Length];
          for(int a = 0; a < response.Length; a++) {
            response[a] = new ParentNewsData(
              result.NewsList[a].Id, 
              result.NewsList[a].Type, 
              result.NewsList[a].CreateDate, 
              result.NewsList[a].Message,
              result.NewsList[a].IconURL
            );
          }
          PlayerDataManager.Instance.Parent.PlayingChild.UpdateParentNews(response, result.TotalNewMessages);
          // The badge shows the updated count only when it is above zero.
          if(PlayerDataManager.Instance.Parent.PlayingChild.TotalNewMessages > 0) {
            _totalNewParentMessageHolder.GetComponentInChildren<Text>(true).text = PlayerDataManager.Instance.Parent.PlayingChild.TotalNewMessages.ToString();
            _totalNewParentMessageHolder.gameObject.SetActive(true);
          }
          else {
            _totalNewParentMessageHolder.gameObject.SetActive(false);
          }
        }
        _timer.ResetTimer();
        _timer.ResumeTimer();
      }
    }

  }

}
