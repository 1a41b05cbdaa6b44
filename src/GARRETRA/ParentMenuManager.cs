/*
 * Builds the parent menu popup each time the parent-app button is clicked and wires its buttons to
 * handlers in this class. From that menu it runs logout, voucher redemption, tab switching and
 * several popups or external links. Logout sends local progress, then waits for PlayerDataManager
 * to report sync before it clears login data and reloads the main menu scene. Voucher redemption
 * runs three asynchronous steps in order: load the season asset bundles, claim the voucher, then
 * fetch the unlocked season list. _mainMenuManager.EnabledAction is turned off when redemption
 * starts and turned back on wherever the chain ends. Popups are loaded from Resources and parented
 * under _UIPopupHolder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using com.kleberswf.lib.core;

namespace GARRETRA {

  public class ParentMenuManager : MonoBehaviour {

    [SerializeField]
    private Button _parentAppBtn;
    [SerializeField]
    private RectTransform _UIPopupHolder;

    [SerializeField]
    private MainMenuManager _mainMenuManager;
    private IEnumerator DownloadCoroutine;

    // **** Volatile Var ****
    private UIParentApp _UIParentApp;
    private UIPopup _petunjukInstalasiPopup;
    private UIInputVoucher _inputVoucherPopup;

    /// <summary>
    /// Each new UIParentApp copies these delegate references when it opens, so reassigning them
    /// later doesn't reach a popup that is already open.
    /// </summary>
    public UnityAction OnParentAppOpened;
    public UnityAction OnParentAppClosed;

    private void Awake() {
      Utility.UIUtility.SetButtonAction(_parentAppBtn, () => {
        OpenParentApp();
      });
    }

    private void OnDestroy() {
      _parentAppBtn = null;
      _mainMenuManager = null;

      _UIParentApp = null;
      _petunjukInstalasiPopup = null;
    }

    #region ParentApp
    /// <summary>
    /// Each call instantiates a new popup, and _UIParentApp then refers to the newest one, which
    /// OpenTab and the tab actions act on.
    /// </summary>
    private void OpenParentApp() {
      Singleton<AnalyticsManager>.Instance.Click("ParentApp");

      _UIParentApp = Resources.Load<UIParentApp>("UI/UI Parent App");
      // The field first holds the prefab asset and is then overwritten with the clone.
      _UIParentApp = Instantiate<UIParentApp>(_UIParentApp);
      _UIParentApp.transform.SetParent(_UIPopupHolder, false);
      _UIParentApp.OnOpened = OnParentAppOpened;
      _UIParentApp.OnClosed = OnParentAppClosed;
      // Each button gets its own closure from GenerateOpenTabAction. A lambda that captured the
      // loop variable a directly would see its final value, so with 3 tabs every button would call
      // OpenTab(3).
      for(int a = 0; a < _UIParentApp.Tabs.Length; a++) {
        Utility.UIUtility.SetButtonAction(_UIParentApp.Tabs[a].TabButton, GenerateOpenTabAction(a));
      }
      _UIParentApp.SetPengumumanButtonAction(OpenPengumuman);
      _UIParentApp.SetDownloadPASButtonAction(DownloadParentApps);
      _UIParentApp.SetLogoutButtonAction(ShowLogoutConfirmation);
      _UIParentApp.SetPetunjukInstalasiAction(OpenPetunjukInstalasi);
      _UIParentApp.SetPengaduanEmailAction(SendFeedbackToMail);
      _UIParentApp.SetPengaduanWAAction(SendFeedbackToWA);
      _UIParentApp.SetInputVoucherAction(OpenInputVocPopup);
      _UIParentApp.SetInfoPenjualanButtonAction(OpenWebPenjualan);
      _UIParentApp.SetIAPOneButtonAction();
      // Tab 0 is selected before Open, so the popup appears on its first tab.
      OpenTab(0);
      // This needs a parent with a playing child already loaded, or the name lookup throws.
      _UIParentApp.Open(PlayerDataManager.Instance.Parent.PlayingChild.Name, PlayerDataManager.Instance.Parent.Email);
    }

    private void OpenPengumuman() {
      // The first callback reports the Pengumuman page, and the second switches analytics back to
      // ParentMenu.
      AnnouncementCenterManager.Instance.OpenUIAnnouncementCenterPopup(() => {
        AnalyticsManager.Instance.CurrentPage("Pengumuman");
      }, () => {
        AnalyticsManager.Instance.CurrentPage("ParentMenu");
      });
    }

    /// <summary>
    /// When force is true, the sync wait is skipped. The only shown caller uses the default, false.
    /// </summary>
    private void Logout(bool force = false) {
      Debug.Log("Logout");

      GameData.Instance.LogoutMode = true;

      UIDownloadContent.Instance.Open("Mengirim Data", false, true);
      PlayerDataManager.Instance.SendLocalProgress();
      // The coroutine is kept in DownloadCoroutine while it waits.
      DownloadCoroutine = WaitingSync(force);
      StartCoroutine(DownloadCoroutine);
    }

    /// <summary>
    /// IsSync is polled once per frame with no timeout, so the scene reloads only after sync
    /// reports done.
    /// </summary>
    private IEnumerator WaitingSync(bool force) {
      if(!force) {
        while(!PlayerDataManager.Instance.IsSync) {
          yield return null;
        }
      }
      // Login data is cleared and the parent deleted before the scene load begins.
      LoginManager.Instance.ClearLoginData();
      PlayerDataManager.Instance.DeleteParent();
      UIGeneral.Instance.Loading.LoadScene("MainMenu", true);
    }

    private void DownloadParentApps() {
      Singleton<AnalyticsManager>.Instance.Click("DownloadPAS");
      Application.OpenURL("https://play.google.com/store/apps/details?id=com.lansaren.sasdash");
    }

    /// <summary>
    /// This works like WaitingSync but deletes only the child, and it always waits for sync.
    /// </summary>
    private IEnumerator WaitingSyncSwitchAccount() {
      while(!PlayerDataManager.Instance.IsSync) {
        yield return null;
      }
      PlayerDataManager.Instance.DeleteChild();
      UIGeneral.Instance.Loading.LoadScene("MainMenu", true);
    }

    /// <summary>
    /// Main menu input stays disabled until OnSendUnlockArcRequestCompleted re-enables it.
    /// </summary>
    private void SendUnlockArcRequest(string arcId) {
      _mainMenuManager.EnabledAction = false;
      Debug.LogFormat("Send Arc Id : {0}", arcId);
      UIDownloadContent.Instance.Open("Mengirim Data", false, false);
      LansaRen.PHPServerConn.HttpRequest.User.UnlockArcRequest unlockArcRequest = new LansaRen.PHPServerConn.HttpRequest.User.UnlockArcRequest();
      unlockArcRequest.OnCompleted = OnSendUnlockArcRequestCompleted;
      unlockArcRequest.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id, arcId);
    }

    private void OnSendUnlockArcRequestCompleted(LansaRen.Core.Base.BaseActionResult result) {
      UIDownloadContent.Instance.Close();
      if(result.ErrorCode == 0) {
        
      }
      else {
        // The server's error code is appended to the message text.
        UIErrorMessage.Instance.Open("Permintaanmu gagal dikirim. Periksa kembali koneksi internetmu\nError: 2 " + result.ErrorCode);
      }
      // Input is re-enabled on both the success and the error path.
      _mainMenuManager.EnabledAction = true;
    }

    private void ShowLogoutConfirmation() {
      Utility.UIUtility.ShowUIConfirmPopup(_UIPopupHolder, "Kamu yakin ingin Logout dari Game Anak Sholeh?\nKamu harus Login dengan akun PAS orang tuamu jika ingin bermain lagi setelah logout.", () => {
        Logout();
      });
    }

    private void OpenTab(int index) {
      _UIParentApp.OpenTab(index);
    }

    /// <summary>
    /// The index is captured per call, giving each tab button a fixed value.
    /// </summary>
    private UnityEngine.Events.UnityAction GenerateOpenTabAction(int index) {
      return () => {
        OpenTab(index);
      };
    }

    /// <summary>
    /// Each call creates a new popup instance, even if one is already showing.
    /// </summary>
    public void OpenPetunjukInstalasi() {
      _petunjukInstalasiPopup = Resources.Load<UIPopup>("UI/UI Petunjuk Instalasi");
      _petunjukInstalasiPopup = Instantiate<UIPopup>(_petunjukInstalasiPopup);
      _petunjukInstalasiPopup.gameObject.transform.SetParent(_UIPopupHolder, false);
      _petunjukInstalasiPopup.Init();
      _petunjukInstalasiPopup.Open();
    }

    private void SendFeedbackToMail() {
      Application.OpenURL("mailto:support@feedback.example");
    }

    private void SendFeedbackToWA() {
      Application.OpenURL("https://api.whatsapp.com/send?phone=620000000000&text=");
    }

    private void OpenWebPenjualan() {
      Application.OpenURL("http://store.example/");
    }

    // open input voucher popup
    private void OpenInputVocPopup() {
      // The voucher popup opens only while fewer than 12 paid seasons are unlocked; at 12 or more,
      // an error message is shown instead.
      if(GameData.Instance.UnlockedPaidSeasonCount < 12) {
        _inputVoucherPopup = Resources.Load<UIInputVoucher>("UI/UI Input Voucher");
        _inputVoucherPopup = Instantiate<UIInputVoucher>(_inputVoucherPopup);
        _inputVoucherPopup.transform.SetParent(_UIPopupHolder, false);
        _inputVoucherPopup.SetSubmitButton(RedeemVoucher);
        _inputVoucherPopup.Init();
        _inputVoucherPopup.Open();
      }
      else {
        UIErrorMessage.Instance.Open("Kamu sudah beli semua tema yang ada saat ini.");
      }
    }

    private void RedeemVoucher() {
      // An empty code shows an error and leaves the popup open, and nothing is sent.
      if(string.IsNullOrEmpty(_inputVoucherPopup.Voucher)) {
        UIErrorMessage.Instance.Open("Kolom tidak boleh kosong");
        return;
      }
      _mainMenuManager.EnabledAction = false;

      UIDownloadContent.Instance.Open("Mengirim Data", false, false);

      // The handlers subscribe before LoadSeasonAssetBundle is called, so an event raised during
      // that call still reaches them.
      ContentDataManager.Instance.OnLoadSeasonAssetBundleCompleted += OnLoadSeasonAssetBundleCompleted;
      ContentDataManager.Instance.OnLoadSeasonAssetBundleFailed += OnLoadSeasonAssetBundleFail;

      ContentDataManager.Instance.LoadSeasonAssetBundle();
    } 

    private void OnLoadSeasonAssetBundleCompleted() {
      // Both handlers remove both subscriptions. Without this, the LoadSeasonAssetBundle call in
      // OnUnlockedSeasonsCompleted would claim the voucher a second time.
      ContentDataManager.Instance.OnLoadSeasonAssetBundleCompleted -= OnLoadSeasonAssetBundleCompleted;
      ContentDataManager.Instance.OnLoadSeasonAssetBundleFailed -= OnLoadSeasonAssetBundleFail;

      Renvetra.Onyx.Unity.VoucherManager voucher = new Renvetra.Onyx.Unity.VoucherManager();
      // The code is read from the popup at claim time, not when Submit was pressed.
      voucher.Claim(_inputVoucherPopup.Voucher, OnRedeemVoucherSuccess);
    }

    /// <summary>
    /// On failure the overlay closes and menu input is restored. The voucher popup stays open so
    /// the user can retry.
    /// </summary>
    private void OnLoadSeasonAssetBundleFail() {
      ContentDataManager.Instance.OnLoadSeasonAssetBundleCompleted -= OnLoadSeasonAssetBundleCompleted;
      ContentDataManager.Instance.OnLoadSeasonAssetBundleFailed -= OnLoadSeasonAssetBundleFail;
      UIDownloadContent.Instance.Close();
      UIErrorMessage.Instance.Open(string.Format("Error : 0 {0}", "Koneksi terputus"));

      _mainMenuManager.EnabledAction = true;
    }

    /// <summary>
    /// This runs for every claim response. ErrorCode 0 continues to the season fetch with the
    /// overlay still open. Any other code closes the overlay and maps to a message; for example,
    /// 4001, 6001, 4002 and 6002 all show the same text, and an unlisted code such as 5000 shows
    /// the bare number.
    /// </summary>
    void OnRedeemVoucherSuccess(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage message) {
      if(message.ErrorCode == 0) {
        SendGetUnlockedSeasons();
      }
      else {
        UIDownloadContent.Instance.Close();
        if(message.ErrorCode == 6000) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Masa aktif kode voucher sudah habis"));
        }
        else if(message.ErrorCode == 6001 || message.ErrorCode == 4001) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Kode voucher tidak terdaftar"));
        }
        else if(message.ErrorCode == 6002 || message.ErrorCode == 4002) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Kode voucher tidak terdaftar"));
        }
        else if(message.ErrorCode == 6003) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Maaf, anda tidak bisa redeem voucher untuk sementara. Cobalah lagi setelah 60 menit"));
        }
        else if(message.ErrorCode == 6005) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Maaf, quota kode voucher ini sudah habis"));
        }
        else if(message.ErrorCode == 2004 || message.ErrorCode == 2018 || message.ErrorCode == 4000) {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", "Maaf, Sesi anda habis"));
        }
        else {
          UIErrorMessage.Instance.Open(string.Format("Error : 1 {0}", message.ErrorCode));
        }
        _mainMenuManager.EnabledAction = true;
      }
    }

    /// <summary>
    /// No completion check is made here; the overlay opened by RedeemVoucher stays up until
    /// OnUnlockedSeasonsCompleted.
    /// </summary>
    private void SendGetUnlockedSeasons() {
      LansaRen.PHPServerConn.HttpRequest.GARRETRA.GetUnlockedSeasonListRequest getUnlockedSeasonListRequest = new LansaRen.PHPServerConn.HttpRequest.GARRETRA.GetUnlockedSeasonListRequest();
      getUnlockedSeasonListRequest.OnCompleted = OnUnlockedSeasonsCompleted;
      getUnlockedSeasonListRequest.SendRequest();
    }

    /// <summary>
    /// Whatever the result, this reloads season bundles, loads child 0, and closes the overlay and
    /// voucher popup before it checks the code.
    /// </summary>
    private void OnUnlockedSeasonsCompleted(LansaRen.PHPServerConn.HttpRequest.GARRETRA.GetUnlockedSeasonListResult result) {
      ContentDataManager.Instance.LoadSeasonAssetBundle();
      PlayerDataManager.Instance.LoadChild(0);

      UIDownloadContent.Instance.Close();

      // close input voucher popup
      _inputVoucherPopup.Close();
      // ErrorCode 2002 is handled the same way as 0: the returned seasons are added and the main
      // menu rechecks its season info.
      if(result.ErrorCode == 0 || result.ErrorCode == 2002) {
        PlayerDataManager.Instance.Parent.AddUnlockSeasons(result.UnlockedSeasons);
        _mainMenuManager.CheckUnlockedSeasonInfo();
      }
      else {
        Utility.UIUtility.ShowInfoPopup(_UIPopupHolder, "Redeem Voucher berhasil");
      }
      _mainMenuManager.EnabledAction = true;
    }

    #endregion
  }

}
