/*
 * Holds the signed-in parent and the playing child's progress, runs the device login chain through
 * callbacks, and keeps a queue of progress entries that is applied locally and then sent to the
 * server one entry at a time. Device login runs ValidateDeviceLogin, then validation, then
 * register-device-login, each step handing its result to the next handler and ending in one of the
 * public UnityAction events. LoadChild builds the child's arc, episode and mini-game progress from
 * content data, then SyncLocalProgress replays the stored queue onto it and starts
 * DoSendLocalProgress. The Save methods build JSON entries tagged with a ProgressType. Most of
 * them go to the in-memory _cache until Save or SaveCacheToStorage appends them to the PlayerPrefs
 * key LocalDataProgress, while quiz, evaluation and season-read entries are written there at once.
 * Sending takes the head entry, sets _isBusy, and removes the entry only when its request reports
 * success.
 */
using com.kleberswf.lib.core;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
using LansaRen.PHPServerConn.HttpRequest.Auth;
using LansaRen.PHPServerConn.HttpRequest.Episode;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using LansaRen.PHPServerConn.HttpRequest.User;
using LansaRen.PHPServerConn.HttpRequest.Evaluation;
using LansaRen.PHPServerConn.HttpRequest.Minigame;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data.PlayerProgress;

namespace GARRETRA
{
    using GARRETRA.Data; // in the namespace, so its data classes win over the LansaRen ones of the same names
    /// <summary>
    /// Singleton component that other code reaches through Instance, as
    /// OnSetMinigameStarActionCompleted does itself. All account, child and queue state lives on
    /// this one object, so every caller works against the same parent and the same pending queue.
    /// </summary>
    [Prefab("Player Data Manager")]
    public class PlayerDataManager : Singleton<PlayerDataManager>
    {
        /// <summary>
        /// Tag stored as an int in the "type" field of every queued entry, so the numeric order is
        /// part of the stored format: BookTrophy is 0 and SetUnlockedSeasonsRead is 14, and
        /// inserting or reordering members changes what entries already saved in PlayerPrefs mean.
        /// The same value drives both the local replay in SyncLocalProgress and the request choice
        /// in SendLocalProgressToServer.
        /// </summary>
        public enum ProgressType
        {
            BookTrophy,
            MiniGameTrophy,
            AdditionalTrophy,
            QuizAdditionalTrophy,
            EnergiKebaikan,
            FoundCharacter,
            KartuKebaikan,
            Trivium,
            IslamicEncyclopedia,
            MiniGameGrinding,
            EpisodeCompleted,
            SetQuizAnswers,
            UnlockComic,
            SetEvaluationAnswer,
            SetUnlockedSeasonsRead,
        }

        /// <summary>
        /// Current account. It is null before any load and after DeleteParent; IsLogOn checks for
        /// that, but Parent and most methods that use it do not, so they need an account to be
        /// loaded first.
        /// </summary>
        [SerializeField]
        private ParentData _parent;

        [SerializeField]
        private HttpRequest.UserDataRequest _userDataRequest;
        /// <summary>
        /// Assigned in the inspector. DoLoadPublishedArcs subscribes to its OnRequestCompleted for
        /// the length of one request and removes the handler afterwards.
        /// </summary>
        [SerializeField]
        private HttpRequest.PublisedArcsRequest _publishedArcsRequest;

        /// <summary>
        /// Handed out as the live set by OfflineMiniGameScenes, so any caller that adds or removes
        /// names changes this same instance.
        /// </summary>
        private HashSet<string> _offlineMiniGameScenes = new HashSet<string>();

        private bool _isInitialized;

        private bool _isCommonsInitialized;

        private bool _isArcsInitialized;

        private bool _isMiniGamesInitialized;

        private bool _isKartuKebaikansInitialized;

        private bool _isCharactersInitialized;

        private bool _isIslamicEncyclopediaInitialized;

        private bool _isTriviaEncyclopediaInitialized;

        private bool _isChildDataInitialized;

        /// <summary>
        /// True while a progress request is in flight. Each of the senders dispatched by
        /// SendLocalProgressToServer sets it, and its callback clears it whether or not the request
        /// succeeded. DoSendLocalProgress waits on it, and ResetBusyStatus clears it by hand.
        /// Serialized, so its value shows in the inspector.
        /// </summary>
        [SerializeField]
        private bool _isBusy;

        /// <summary>
        /// Created and subscribed once in Awake; OnRegDeviceRequestComplete sends it, and its
        /// answer arrives in OnUserDataActionCompleted.
        /// </summary>
        private GetUserDataRequest _getUserData;
        private LoginRequest _login;
        /// <summary>
        /// Created and subscribed once in Awake; its answer arrives in OnChildDataActionCompleted,
        /// which places the data at _loadedChildIndex.
        /// </summary>
        private GetChildDataRequest _getChildData;
        private RegisterUserRequest _registerUser;
        /// <summary>
        /// The progress request fields are replaced by a fresh object on each send, with the
        /// callback assigned just before the request goes out.
        /// </summary>
        private SetBookTrophyCompletedRequest setBookTrophyCompleted;
        private SetMinigameEpisodeStarRequest setMiniGameEpisodeStar;
        private SetAdditionalTrophyCompletedRequest setAdditionalTrophyCompleted;
        private SetMinigameStarRequest setMiniGameStar;
        private SetEpisodeCompletedRequest setEpisodeCompleted;
        private RegisterDeviceRequest _registerDevice;
        private RegisterDeviceLoginRequest _registerDeviceLogin;
        private ValidateDeviceRequest _validateDevice;

        private string _loginId;
        private string _email;

        /// <summary>
        /// Index given to LoadChild. OnChildDataActionCompleted reuses it so server child data goes
        /// into the same slot that was selected.
        /// </summary>
        private int _loadedChildIndex;

        /// <summary>
        /// In-memory part of the queue, filled by most Save methods. Entries here are lost unless
        /// SaveCacheToStorage moves them into PlayerPrefs, which then resets this to an empty
        /// array; SyncLocalProgress and the sender never read it.
        /// </summary>
        private JSONObject _cache = new JSONObject(JSONObject.Type.ARRAY);

        /// <summary>
        /// Head entry of the stored queue, read by whichever Send method SendLocalProgressToServer
        /// chose for it. The next dispatch replaces it.
        /// </summary>
        private JSONObject _sendingProgress;

        public PlayerDataManager()
        {

        }

        #region Properties
        /// <summary>
        /// Logged on means a parent exists and has a non-empty Id. CreateOfflineData gives the Id
        /// "1", so the offline account counts as logged on.
        /// </summary>
        public bool IsLogOn
        {
            get { return _parent != null && !string.IsNullOrEmpty(_parent.Id); }
        }

        /// <summary>
        /// Only checks that the ChildIndex key exists, not that the index fits the parent's
        /// children. DeleteParent and DeleteChild remove the key.
        /// </summary>
        public bool HasChildSelected
        {
            get { return PlayerPrefs.HasKey("ChildIndex"); }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                _isInitialized = value;
            }
        }

        /// <summary>
        /// Reads Parent without a null check, so a parent must be loaded; it becomes true once
        /// SetPlayingChild has installed a child with a non-empty Id.
        /// </summary>
        public bool IsChildDataInitialized
        {
            get { return Parent.PlayingChild != null && !string.IsNullOrEmpty(Parent.PlayingChild.Id); }
        }

        public HashSet<string> OfflineMiniGameScenes
        {
            get { return _offlineMiniGameScenes; }
        }

        public ParentData Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Synced means no stored queue. The key goes away when RemoveTheOldestProgress takes out
        /// the last entry, when SendLocalProgressToServer finds an empty array, and in DeleteParent
        /// and DeleteChild. Entries still only in _cache do not count against it.
        /// </summary>
        public bool IsSync
        {
            get {
                return !PlayerPrefs.HasKey("LocalDataProgress");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }
        #endregion

        #region Custom methods
        /// <summary>
        /// Creates the child-data and user-data requests and subscribes their completion handlers
        /// once, so each later send of these objects reports back here. base.Awake is called before
        /// the requests are set up.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _getChildData = new GetChildDataRequest();
            _getChildData.OnChildDataActionCompleted += OnChildDataActionCompleted;

            //Register user data request
            _getUserData = new GetUserDataRequest();

            //Get user data once creation completed
            _getUserData.OnUserDataActionCompleted += OnUserDataActionCompleted;


        }

        private void Update()
        {
            
        }

        /// <summary>
        /// Raised by LoadUser and OnUserDataActionCompleted on success; the failure event gets the
        /// error code as text. OnRegisterDeviceLoginCompleted and OnRegDeviceRequestComplete report
        /// their failures through OnLoadUserFailed too.
        /// </summary>
        public UnityAction OnLoadUserSuccess;
        public UnityAction<string> OnLoadUserFailed;

        /// <summary>
        /// Raised by OnValidateDeviceLoginCompleted: the failure event on a non-zero error code,
        /// OnInvalidDeviceLogin when the code is 0 but the device is reported not valid.
        /// </summary>
        public UnityAction<string> OnValidateDeviceLoginFailed;
        public UnityAction OnInvalidDeviceLogin;

        /// <summary>
        /// Success is raised by SendValidateDevice and by OnValidateDeviceCompleted; failure only
        /// by OnValidateDeviceCompleted, with the error code as text.
        /// </summary>
        public UnityAction OnValidateDeviceSuccess;
        public UnityAction<string> OnValidateDeviceFailed;

        /// <summary>
        /// Success comes from OnRegisterDeviceLoginCompleted, the end of the login chain; failure
        /// comes from OnRegDeviceRequestOnRegisterDeviceLoginComplete when registering the device
        /// fails.
        /// </summary>
        public UnityAction OnRegisterDeviceLoginSuccess;
        public UnityAction<string> OnRegisterDeviceLoginFailed;

        #region Load User Stuff
        /// <summary>
        /// Entry of the device login chain. With a registration code already in RegisterBaseRequest
        /// it validates at once. Otherwise it restores the code saved under RegisterDeviceCode, and
        /// with no saved code it takes the register branch, whose handler saves the code and then
        /// validates. Each branch reaches SendValidateDeviceLogin unless registration reports
        /// failure.
        /// </summary>
        public void ValidateDeviceLogin() {
            // Null and empty codes are treated alike. DeleteParent sets the code to empty, so
            // after logging out this branch runs again and the stored key, also removed there, is
            // gone.
            if (RegisterBaseRequest.RegCode == null || RegisterBaseRequest.RegCode.Length == 0)
            {
                if (PlayerPrefs.HasKey("RegisterDeviceCode")) {
                    RegisterBaseRequest.RegCode = PlayerPrefs.GetString("RegisterDeviceCode");
                    SendValidateDeviceLogin();
                }
                else { 
                    // The request object is created and given its handler, and the handler is then
                    // called directly with a result built here, so the chain continues inside this
                    // same call.
                    _registerDevice = new RegisterDeviceRequest();
                    _registerDevice.OnRegDeviceRequestComplete = OnRegDeviceRequestOnRegisterDeviceLoginComplete;
                    var registerResult = new RegisterDeviceActionResult("testDevice");
                    OnRegDeviceRequestOnRegisterDeviceLoginComplete(registerResult);
                }
                
            }
            else
            {
                SendValidateDeviceLogin();
            }
        }

        /// <summary>
        /// Stores a new validate request with its handler, then passes a locally built
        /// ValidateDeviceResult straight to OnValidateDeviceLoginCompleted, so validation finishes
        /// synchronously in the caller's frame.
        /// </summary>
        private void SendValidateDeviceLogin() {
            _validateDevice = new ValidateDeviceRequest();
            _validateDevice.OnCompleted = OnValidateDeviceLoginCompleted;
            var validateResult = new ValidateDeviceResult(true);
            OnValidateDeviceLoginCompleted(validateResult);
        }

        /// <summary>
        /// Three outcomes: error code 0 and valid goes on to SendRegisterDeviceLogin; code 0 but
        /// not valid raises OnInvalidDeviceLogin; any other code raises OnValidateDeviceLoginFailed
        /// with the code as text, so 3 is passed as "3".
        /// </summary>
        private void OnValidateDeviceLoginCompleted(ValidateDeviceResult message)
        {
            if (message.ErrorCode == 0)
            {
                if (message.IsValid)
                {
                    SendRegisterDeviceLogin();
                }
                else
                {
                    if (OnInvalidDeviceLogin != null)
                    {
                        OnInvalidDeviceLogin.Invoke();
                    }
                }
            }
            else
            {
                if (OnValidateDeviceLoginFailed != null)
                {
                    OnValidateDeviceLoginFailed.Invoke(message.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Raises OnValidateDeviceSuccess straight away without building a request.
        /// </summary>
        public void SendValidateDevice()
        {
            if (OnValidateDeviceSuccess != null)
            {
                OnValidateDeviceSuccess.Invoke();
            }
        }

        /// <summary>
        /// Success needs both error code 0 and IsValid; a valid result with a non-zero code, or
        /// code 0 with IsValid false, both go to OnValidateDeviceFailed.
        /// </summary>
        private void OnValidateDeviceCompleted(ValidateDeviceResult message)
        {
            if (message.ErrorCode == 0 && message.IsValid)
            {
                if (OnValidateDeviceSuccess != null)
                {
                    OnValidateDeviceSuccess.Invoke();
                }
            }
            else
            {
                if (OnValidateDeviceFailed != null)
                {
                    OnValidateDeviceFailed.Invoke(message.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Last step of the chain. It builds a BaseActionResult here and hands it to
        /// OnRegisterDeviceLoginCompleted, which raises the success or the load-failure event.
        /// </summary>
        public void SendRegisterDeviceLogin()
        {
            _registerDeviceLogin = new RegisterDeviceLoginRequest();
            _registerDeviceLogin.OnCompleted = OnRegisterDeviceLoginCompleted;
            var loginResult = new BaseActionResult(true, 0);
            OnRegisterDeviceLoginCompleted(loginResult);
        }

        /// <summary>
        /// Handler for the register branch. On success the current RegisterBaseRequest.RegCode is
        /// saved under RegisterDeviceCode and flushed at once, so a later ValidateDeviceLogin takes
        /// the stored-code branch; then validation starts. Either IsSuccess false or a non-zero
        /// code counts as failure.
        /// </summary>
        private void OnRegDeviceRequestOnRegisterDeviceLoginComplete(RegisterDeviceActionResult message) {
            if (message.IsSuccess && message.ErrorCode == 0)
            {
                PlayerPrefs.SetString("RegisterDeviceCode", RegisterBaseRequest.RegCode);
                PlayerPrefs.Save();

                SendValidateDeviceLogin();
            }
            else
            {
                if (OnRegisterDeviceLoginFailed != null)
                {
                    OnRegisterDeviceLoginFailed.Invoke(message.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Only the error code decides here; IsSuccess is not read. A failure is reported as a
        /// load-user failure, not through OnRegisterDeviceLoginFailed.
        /// </summary>
        private void OnRegisterDeviceLoginCompleted(BaseActionResult message)
        {
            if (message.ErrorCode == 0)
            {
                if (OnRegisterDeviceLoginSuccess != null)
                {
                    OnRegisterDeviceLoginSuccess.Invoke();
                }
            }
            else
            {
                if (OnLoadUserFailed != null)
                {
                    OnLoadUserFailed.Invoke(message.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Replaces the parent with the built-in offline account and reports success. It sends no
        /// request and has no failure path, so OnLoadUserFailed is never raised from here.
        /// </summary>
        public void LoadUser()
        {
            CreateOfflineData();

            if (OnLoadUserSuccess != null)
            {
                OnLoadUserSuccess.Invoke();
            }
        }

        /// <summary>
        /// Handler subscribed to _getUserData in Awake. On success each server child becomes a
        /// PlayerData with id, name and lock flag only, and a new parent is built whose email comes
        /// from LoginManager rather than from the result. The previous parent is replaced,
        /// including any playing child it had.
        /// </summary>
        private void OnUserDataActionCompleted(UserDataActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                // Childs must be a non-null array; an empty one gives a parent with no children.
                var childs = new PlayerData[result.UserData.Childs.Length];

                for (int i = 0; i < childs.Length; i++)
                {
                    childs[i] = new PlayerData(
                        result.UserData.Childs[i].Id
                        , result.UserData.Childs[i].Name
                        , result.UserData.Childs[i].IsLock
                        );
                }

                _parent = new ParentData(
                        result.UserData.Id,
                        result.UserData.Name,
                        LoginManager.Instance.Email,
                        result.UserData.IsPremiumMember,
                        childs,
                        result.UserData.VipStatus,
                        result.UserData.UnlockedSeasons
                    );

                if (OnLoadUserSuccess != null)
                {
                    OnLoadUserSuccess.Invoke();
                }
            }
            else
            {
                // Error code 5 also wipes the stored account, queue and registration code through
                // DeleteParent before the failure is reported; other codes keep local state as it
                // was.
                if (result.ErrorCode == 5)
                {
                    DeleteParent();
                }
                if (OnLoadUserFailed != null)
                {
                    OnLoadUserFailed.Invoke(result.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// On success saves the registration code, flushes it, and then fetches the user data,
        /// whose result arrives in OnUserDataActionCompleted.
        /// </summary>
        private void OnRegDeviceRequestComplete(RegisterDeviceActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                PlayerPrefs.SetString("RegisterDeviceCode", RegisterBaseRequest.RegCode);
                PlayerPrefs.Save();

                _getUserData.SendRequest();
            }
            else
            {
                if (OnLoadUserFailed != null)
                {
                    OnLoadUserFailed.Invoke(result.ErrorCode.ToString());
                }
            }
        }
        #endregion

        #region Load Child Stuff

        /// <summary>
        /// Raised by LoadChild, which has no failure path, and by OnChildDataActionCompleted, whose
        /// failure text is the error code prefixed with "Error: 2 ".
        /// </summary>
        public UnityAction OnLoadChildSuccess;
        public UnityAction<string> OnLoadChildFailed;

        /// <summary>
        /// Selects the child at index, rebuilds its progress from content data, restores its saved
        /// state and replays the stored queue on top, in that order. The queue's unlocks look up
        /// arcs and episodes by id, so SyncLocalProgress must come after the rebuild. No child-data
        /// request is sent from here.
        /// </summary>
        public void LoadChild(int index)
        {
            _loadedChildIndex = index;

            // The first call makes PlayingChild point at the chosen child so it can be passed into
            // the rebuild; the second call installs the rebuilt data in the same slot.
            Parent.SetPlayingChild(index);

            Parent.SetPlayingChild(
                _loadedChildIndex
                , processChildDataFromServer(Parent.PlayingChild));

            // The energy and the evaluation answers that GameData's commit saved.
            Parent.PlayingChild.Load();
            // Each arc's Load runs after the rebuild has added the arcs, so it covers every
            // content arc.
            foreach (ArcProgress arcProgress in Parent.PlayingChild.ArcsDict.Values)
            {
                arcProgress.Load();
            }

            // Applies the stored entries to the rebuilt progress and starts sending them.
            SyncLocalProgress();

            if (OnLoadChildSuccess != null)
            {
                OnLoadChildSuccess.Invoke();
            }
        }

        /// <summary>
        /// Handler subscribed to _getChildData in Awake. On success the server's child data is
        /// converted and placed at _loadedChildIndex, then the stored queue is replayed over it as
        /// in LoadChild; on failure the current child is left unchanged.
        /// </summary>
        private void OnChildDataActionCompleted(ChildDataActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                Parent.SetPlayingChild(_loadedChildIndex, processChildDataFromServer(result.ChildData));

                SyncLocalProgress();
                if (OnLoadChildSuccess != null)
                {
                    OnLoadChildSuccess.Invoke();
                }
            }
            //server error, please call operator
            else
            {
                if (OnLoadChildFailed != null)
                {
                    OnLoadChildFailed.Invoke("Error: 2 " + result.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Builds progress from a server record. Each server arc goes through
        /// processArcProgressDataFromServer, and each server mini-game record becomes a grinding
        /// entry with its stars, count and last date. Arcs and MiniGames must be non-null arrays;
        /// empty ones leave the lists empty.
        /// </summary>
        private PlayerData processChildDataFromServer(GARRETRAChildData serverData)
        {
            PlayerData playerData = new PlayerData(
                serverData.Id
                , serverData.Name
                , serverData.EnergiKebaikan
                , serverData.LastCompletingEpisodeDate
                , serverData.CurrentDate
                , serverData.NextArcDate);

            for (int i = 0; i < serverData.Arcs.Length; i++)
            {
                playerData.AddArcs(processArcProgressDataFromServer(serverData.Arcs[i]));
            }

            for (int i = 0; i < serverData.MiniGames.Length; i++)
            {
                var miniGameGrindingProgress = new MiniGameGrindingProgress(
                    serverData.MiniGames[i].Id
                    , serverData.MiniGames[i].GrindingStar
                    , serverData.MiniGames[i].GrindingCount
                    , serverData.MiniGames[i].LastGrindingDate
                    );
                playerData.AddMiniGameGrindingProgress(miniGameGrindingProgress);
            }

            return playerData;
        }

        /// <summary>
        /// Overload used by LoadChild. It adds to the given object and returns it: one ArcProgress
        /// for every arc in ContentDataManager, then one grinding entry per mini-game of every
        /// episode, each starting at star 50, count 0 and the current time. Two arcs with three
        /// episodes of two mini-games each add 2 arcs and 12 grinding entries.
        /// </summary>
        private PlayerData processChildDataFromServer(PlayerData data)
        {
            for (int i = 0; i < ContentDataManager.Instance.Arcs.Count; i++)
            {
                data.AddArcs(processArcProgressDataFromServer(ContentDataManager.Instance.Arcs[i]));
            }

            for (int i = 0; i < ContentDataManager.Instance.Arcs.Count; i++)
            {
                for (int j = 0; j < ContentDataManager.Instance.Arcs[i].Episodes.Count; j++)
                {
                    for (int k = 0; k < ContentDataManager.Instance.Arcs[i].Episodes[j].MiniGames.Length; k++)
                    {
                        var miniGameGrindingProgress = new MiniGameGrindingProgress(
                        ContentDataManager.Instance.Arcs[i].Episodes[j].MiniGames[k]
                        , 50
                        , 0
                        , DateTime.Now
                        );
                        data.AddMiniGameGrindingProgress(miniGameGrindingProgress);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Carries the server's lock, played and completed-date values over and converts each
        /// server episode in order.
        /// </summary>
        private ArcProgress processArcProgressDataFromServer(ArcProgressData serverData)
        {
            var arcProgress = new ArcProgress(
                serverData.Id
                , serverData.IsLock
                , serverData.HasPlayed
                , serverData.Completeddate
                );

            for (int i = 0; i < serverData.Episodes.Length; i++)
            {
                arcProgress.AddEpisode(processEpisodeProgressDataFromServer(arcProgress.MongoId, serverData.Episodes[i]));
            }

            return arcProgress;
        }

        /// <summary>
        /// Content arcs come in unlocked, marked played and completed now, and each content episode
        /// goes through the EpisodeData overload, which also leaves it unlocked.
        /// </summary>
        private ArcProgress processArcProgressDataFromServer(ArcData data)
        {
            var arcProgress = new ArcProgress(
                data.Id
                , false
                , true
                , DateTime.Now
                );

            for (int i = 0; i < data.Episodes.Count; i++)
            {
                arcProgress.AddEpisode(processEpisodeProgressDataFromServer(arcProgress.MongoId, data.Episodes[i]));
            }

            return arcProgress;
        }

        /// <summary>
        /// Copies each server mini-game's episode star and each found character's lock flag;
        /// Minigames and FoundCharacters must be non-null. Comic, kartu kebaikan and trivium stay
        /// null when the server omits them, and the encyclopedia array stays null when it is absent
        /// or empty, so an empty server list gives null rather than an empty array.
        /// </summary>
        private EpisodeProgress processEpisodeProgressDataFromServer(string arcMongoId, EpisodeProgressData serverData)
        {
            MiniGameProgress[] miniGameEpisodeStars = new MiniGameProgress[serverData.Minigames.Length];
            for (int i = 0; i < serverData.Minigames.Length; i++)
            {
                miniGameEpisodeStars[i] = new MiniGameProgress(serverData.Minigames[i].Id, serverData.Minigames[i].EpisodeStar);
            }

            CharacterProgress[] characterProgresses = new CharacterProgress[serverData.FoundCharacters.Length];
            for (int i = 0; i < serverData.FoundCharacters.Length; i++)
            {
                characterProgresses[i] = new CharacterProgress(serverData.FoundCharacters[i].Id, serverData.FoundCharacters[i].IsLock);
            }

            ComicProgress comicProgress = null;
            if (serverData.Comic != null)
            {
                comicProgress = new ComicProgress(serverData.Comic.Id, serverData.Comic.IsLock, serverData.Comic.IsFound);
            }
            KartuKebaikanProgress kartuKebaikan = null;
            if (serverData.Kartukebaikan != null)
            {
                kartuKebaikan = new KartuKebaikanProgress(serverData.Kartukebaikan.Id, serverData.Kartukebaikan.IsLock);
            }

            TriviumProgress trivium = null;
            if (serverData.Trivium != null)
            {
                trivium = new TriviumProgress(serverData.Trivium.Id, serverData.Trivium.IsLock, serverData.Trivium.IsFound);
            }

            IslamicEncyclopediapProgress[] islamicEncyclopedia = null;
            if (serverData.IslamicEncyclopedia != null && serverData.IslamicEncyclopedia.Length > 0)
            {
                islamicEncyclopedia = new IslamicEncyclopediapProgress[serverData.IslamicEncyclopedia.Length];
                for (int i = 0; i < islamicEncyclopedia.Length; i++)
                {
                    islamicEncyclopedia[i] =
                        new IslamicEncyclopediapProgress(
                            serverData.IslamicEncyclopedia[i].Id
                            , serverData.IslamicEncyclopedia[i].IsLock
                            , serverData.IslamicEncyclopedia[i].IsFound
                        );
                }
            }

            EpisodeProgress episodeProgress = new EpisodeProgress(
                serverData.Id,
                serverData.IsLock,
                serverData.BookTrophyCompleted,
                miniGameEpisodeStars,
                serverData.AdditionalTrophyCompleted,
                characterProgresses,
                comicProgress,
                kartuKebaikan: kartuKebaikan,
                trivium: trivium,
                islamicEncyclopedia: islamicEncyclopedia);

            return episodeProgress;
        }

        /// <summary>
        /// Content-based episode used by LoadChild: unlocked, book trophy marked done, additional
        /// trophy not done, every mini-game at star 0, and every character, comic, card, trivium
        /// and encyclopedia entry unlocked. The comic counts as found while trivium and
        /// encyclopedia entries do not. A null FoundCharacters leaves the character array null,
        /// while an empty one gives an empty array.
        /// </summary>
        private EpisodeProgress processEpisodeProgressDataFromServer(string arcMongoId, EpisodeData data)
        {
            //MiniGame
            MiniGameProgress[] miniGameEpisodeStars = new MiniGameProgress[data.MiniGames.Length];
            for (int i = 0; i < data.MiniGames.Length; i++)
            {
                miniGameEpisodeStars[i] = new MiniGameProgress(data.MiniGames[i], 0);
            }
            //Character
            CharacterProgress[] characterProgresses = null;
            if (data.FoundCharacters != null)
            {
                characterProgresses = new CharacterProgress[data.FoundCharacters.Length];
                for (int i = 0; i < data.FoundCharacters.Length; i++)
                {
                    characterProgresses[i] = new CharacterProgress(data.FoundCharacters[i], false);
                }
            }

            //Comic
            ComicProgress comicProgress = null;
            if (data.Comic != null)
            {
                comicProgress = new ComicProgress(data.Comic, false, true);
            }
            //KartuKebaikan
            KartuKebaikanProgress kartuKebaikan = null;
            if (data.KartuKebaikan != null)
            {
                kartuKebaikan = new KartuKebaikanProgress(data.KartuKebaikan, false);
            }
            //Trivium
            TriviumProgress trivium = null;
            if (data.Trivium != null)
            {
                trivium = new TriviumProgress(data.Trivium, false, false);
            }
            //IslamicEncyclopedias
            IslamicEncyclopediapProgress[] islamicEncyclopedia = null;

            if (data.IslamicEncyclopedias != null && data.IslamicEncyclopedias.Length > 0)
            {
                islamicEncyclopedia = new IslamicEncyclopediapProgress[data.IslamicEncyclopedias.Length];
                for (int i = 0; i < islamicEncyclopedia.Length; i++)
                {
                    islamicEncyclopedia[i] =
                        new IslamicEncyclopediapProgress(
                            data.IslamicEncyclopedias[i]
                            , false
                            , false
                        );
                }
            }

            EpisodeProgress episodeProgress =
                new EpisodeProgress(
                    data.EpisodeId
                    , false
                    , true
                    , miniGameEpisodeStars
                    , false
                    , characterProgresses
                    , comicProgress
                    , kartuKebaikan: kartuKebaikan
                    , trivium: trivium
                    , islamicEncyclopedia: islamicEncyclopedia
                );

            return episodeProgress;
        }

        /// <summary>
        /// Adds an arc the child has not reached yet: the arc is locked, not played and has the
        /// default DateTime as completed date, each episode is built locked by
        /// ProcessEpisodeProgressDataFromContent, and each mini-game gets a grinding entry at star
        /// 0, count 0. UnlockNextEpisodeProgressOf and ProcessEpisodeCompleted call it when the
        /// next arc has no progress and then unlock what they need.
        /// </summary>
        public void AddArcProgressPlayingChildDataFromContent(ArcData arc)
        {
            var arcProgress = new ArcProgress(
                arc.MongoId
                , true
                , false
                , default(DateTime)
                );

            for (int j = 0; j < arc.Episodes.Count; j++)
            {
                arcProgress.AddEpisode(ProcessEpisodeProgressDataFromContent(arcProgress.MongoId, arc.Episodes[j]));
            }

            Parent.PlayingChild.AddArcs(arcProgress);

            for (int k = 0; k < arc.Episodes.Count; k++)
            {
                for (int l = 0; l < arc.Episodes[k].MiniGames.Length; l++)
                {
                    var miniGameGrindingProgress = new MiniGameGrindingProgress(
                        arc.Episodes[k].MiniGames[l]
                        , 0
                        , 0
                        , DateTime.Now
                        );
                    Parent.PlayingChild.AddMiniGameGrindingProgress(miniGameGrindingProgress);
                }
            }
        }

        /// <summary>
        /// Everything starts locked: the episode, each character, the comic (not found), the card,
        /// the trivium and each encyclopedia entry (not found), with no trophies and star 0 per
        /// mini-game. Here both a null and an empty FoundCharacters give a null array.
        /// </summary>
        private EpisodeProgress ProcessEpisodeProgressDataFromContent(string arcMongoId, EpisodeData episodeData)
        {
            MiniGameProgress[] miniGameEpisodeStars = new MiniGameProgress[episodeData.MiniGames.Length];
            for (int i = 0; i < episodeData.MiniGames.Length; i++)
            {
                miniGameEpisodeStars[i] = new MiniGameProgress(episodeData.MiniGames[i], 0);
            }

            CharacterProgress[] characterProgresses = null;
            if (episodeData.FoundCharacters != null && episodeData.FoundCharacters.Length > 0)
            {
                characterProgresses = new CharacterProgress[episodeData.FoundCharacters.Length];
                for (int i = 0; i < episodeData.FoundCharacters.Length; i++)
                {
                    characterProgresses[i] = new CharacterProgress(episodeData.FoundCharacters[i], true);
                }
            }

            ComicProgress comicProgress = null;
            if (episodeData.Comic != null)
            {
                comicProgress = new ComicProgress(episodeData.Comic, true, false);
            }

            KartuKebaikanProgress kartuKebaikan = null;
            if (episodeData.KartuKebaikan != null)
            {
                kartuKebaikan = new KartuKebaikanProgress(episodeData.KartuKebaikan, true);
            }

            TriviumProgress trivium = null;
            if (episodeData.Trivium != null)
            {
                trivium = new TriviumProgress(episodeData.Trivium, true, false);
            }

            IslamicEncyclopediapProgress[] islamicEncyclopedia = null;
            if (episodeData.IslamicEncyclopedias != null && episodeData.IslamicEncyclopedias.Length > 0)
            {
                islamicEncyclopedia = new IslamicEncyclopediapProgress[episodeData.IslamicEncyclopedias.Length];
                for (int i = 0; i < islamicEncyclopedia.Length; i++)
                {
                    islamicEncyclopedia[i] = new IslamicEncyclopediapProgress(episodeData.IslamicEncyclopedias[i], true, false);
                }
            }
            EpisodeProgress episodeProgress =
                new EpisodeProgress(
                    episodeData.EpisodeId
                    , true
                    , false
                    , miniGameEpisodeStars
                    , false
                    , characterProgresses
                    , comicProgress
                    , kartuKebaikan: kartuKebaikan
                    , trivium: trivium
                    , islamicEncyclopedia: islamicEncyclopedia
                );

            return episodeProgress;
        }
        #endregion

        /// <summary>
        /// Replaces the parent with a fixed offline account holding one unlocked child with id "1",
        /// premium set, and a six-entry flag array of all true; LoadUser uses it.
        /// </summary>
        public void CreateOfflineData()
        {
            var childs = new PlayerData[1];
            childs[0] = new PlayerData("1", "Anak Sholeh"
                , false
                );

            _parent = new ParentData("1", "1", "offline.child@players.example", true, childs,
                new bool[] { true, true, true, true, true, true });
        }

        /// <summary>
        /// Builds a parent with five fixed children and the given id in its first three fields,
        /// plus a seven-entry flag array that is all false by default.
        /// </summary>
        public void CreateParent(string id)
        {
            PlayerData[] childs = new PlayerData[5];
            childs[0] = new PlayerData("Nganu_1", "Nganu 1");
            childs[1] = new PlayerData("Nganu_2", "Nganu 2");
            childs[2] = new PlayerData("Nganu_3", "Nganu 3");
            childs[3] = new PlayerData("Nganu_4", "Nganu 4");
            childs[4] = new PlayerData("Nganu_5", "Nganu 5");

            _parent = new ParentData(
                id,
                id,
                id,
                false,
                childs,

                new bool[7]);

        }

        /// <summary>
        /// Logs out locally: drops the parent and removes the selected child, the stored queue, the
        /// saved registration code and the InProgress key, then clears RegisterBaseRequest.RegCode
        /// so the next ValidateDeviceLogin registers again. Entries still in _cache are not
        /// cleared.
        /// </summary>
        public void DeleteParent()
        {
            _parent = null;
            PlayerPrefs.DeleteKey("ChildIndex");
            PlayerPrefs.DeleteKey("LocalDataProgress");
            PlayerPrefs.DeleteKey("RegisterDeviceCode");
            PlayerPrefs.DeleteKey("InProgress");
            RegisterBaseRequest.RegCode = string.Empty;
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Requires a loaded parent. Unselects the playing child and removes the child's selection,
        /// the stored queue and the found-item keys, then flushes; the parent and the registration
        /// code stay.
        /// </summary>
        public void DeleteChild()
        {
            _parent.UnselectPlayingChild();
            PlayerPrefs.DeleteKey("ChildIndex");
            PlayerPrefs.DeleteKey("LocalDataProgress");
            PlayerPrefs.DeleteKey("FoundCharacter");
            PlayerPrefs.DeleteKey("FoundKartuKebaikan");
            PlayerPrefs.DeleteKey("FOundIslamicEncyclopedia");
            PlayerPrefs.DeleteKey("FoundGeneralEncyclopedia");
            PlayerPrefs.DeleteKey("FoundComic");
            PlayerPrefs.Save();
        }

        private void CheckDataInited()
        {
            if (!_isInitialized)
            {
            }
        }


        /// <summary>
        /// Coroutine around the event-based published-arcs request. A local handler records the
        /// result or the error message and flips a flag, the loop yields one frame at a time until
        /// the flag is set, and the handler is removed before the callbacks run so repeated loads
        /// do not stack subscriptions. If the request never completes, the coroutine never ends.
        /// </summary>
        private IEnumerator DoLoadPublishedArcs(UnityAction<HttpRequest.PublishedArcsResult> OnLoadSuccess,UnityAction<string> OnLoadFail)
        {
            string errorMessage = string.Empty;
            bool isRequestCompleted = false;
            HttpRequest.PublishedArcsResult publishedResult = null;
            UnityAction<HttpRequest.PublishedArcsResult> OnPublisedArcsResultCompleted = (Result) =>
            {
                if (Result.IsSuccess)
                {
                    publishedResult = Result;
                }
                else
                {
                    errorMessage = Result.ErrorMessage;
                }
                isRequestCompleted = true;
            };

            _publishedArcsRequest.OnRequestCompleted+= OnPublisedArcsResultCompleted;
            _publishedArcsRequest.SendRequest();

            while (!isRequestCompleted)
            {
                yield return null;
            }
            _publishedArcsRequest.OnRequestCompleted-=OnPublisedArcsResultCompleted;
            // publishedResult is set only on success, so null means failure, and errorMessage then
            // holds the result's message.
            if (publishedResult != null)
            {
                if (OnLoadSuccess != null)
                {
                    OnLoadSuccess.Invoke(publishedResult);
                }
            }
            else
            {
                if (OnLoadFail != null)
                {
                    OnLoadFail.Invoke(errorMessage);
                }
            }
        }



        /// <summary>
        /// Only online mini-games load the UI asset bundle. The failure callback given to
        /// LoadAssetBundle flips isSuccess, and OnLoadFail is raised after that load coroutine
        /// ends; offline mini-games finish at once with no callback.
        /// </summary>
        public IEnumerator LoadMiniGameUI(MiniGameData data, UnityAction OnLoadFail)
        {
            bool isSuccess = true;
            if (data.Online)
            {
                yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundle(
                    data.AssetBundleNameForUI
                    , null
                    , () => { isSuccess = false; }
                    ));
            }

            if (!isSuccess)
            {
                if (OnLoadFail != null)
                {
                    OnLoadFail.Invoke();
                }
            }
        }

        /// <summary>
        /// Linear search returning the first entry whose Id matches, or null when none does or the
        /// list is empty.
        /// </summary>
        private MiniGameAssetBundleInfo GetMiniGameAssetBundleInfo(List<MiniGameAssetBundleInfo> miniGameAssetBundleInfos,
            string id)
        {
            MiniGameAssetBundleInfo res = null;
            for (int i = 0; i < miniGameAssetBundleInfos.Count; i++)
            {
                if (id == miniGameAssetBundleInfos[i].Id)
                {
                    return miniGameAssetBundleInfos[i];
                }
            }
            return res;
        }

        public ArcData[] SubscribedArcs(string[] arcs)
        {
            List<ArcData> res = new List<ArcData>();
            for (int i = 0; i < arcs.Length; i++)
            {
                ArcData arc = null;
                if (arc == null)
                {
                    continue;
                }
                if (!arc.IsSubscribed)
                {
                    res.Add(arc);
                }
            }
            return res.ToArray();
        }

        /// <summary>
        /// Advances the playing child after an episode ends, in three cases: the next episode is in
        /// the same arc, it opens another arc, or there is no next episode, so prevArc was the
        /// last. Each case that records a completion queues an EpisodeCompleted entry in _cache
        /// through SaveEpisodeCompleted, so Save must run afterwards for it to reach PlayerPrefs.
        /// </summary>
        public void UnlockNextEpisodeProgressOf(ArcData prevArc,EpisodeData prevEpisode, ArcData nextArc,EpisodeData nextEpisode)
        {
            //next episode in the same arc
            if (prevArc == nextArc)
            {
                // GetArcProgress and GetEpisodeProgress are used without null checks here, so the
                // next arc and episode must already have progress.
                var arcProgress = Parent.PlayingChild.GetArcProgress(nextArc.MongoId);
                EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(nextEpisode.EpisodeId);

                // Only the first completion of this step is recorded; if the next episode is
                // already unlocked nothing is queued and no keys change.
                if (episodeProgress.IsLock)
                {
                    episodeProgress.Unlock();

                    // PlayDuration must hold a date string: PlayerPrefs.GetString returns an empty
                    // string for a missing key, and Convert.ToDateTime throws on empty input. Play
                    // time is whole seconds since that date; stored 10:00:00 and now 10:05:30.7
                    // give 330.7, cast to 330.
                    DateTime lastDate = Convert.ToDateTime(PlayerPrefs.GetString("PlayDuration"));
                    double totalPlayDuration = (DateTime.Now - lastDate).TotalSeconds;
                    Parent.PlayingChild.UpdateLastCompletingEpisodeDate();

                    PlayerPrefs.DeleteKey("PlayDuration");

                    // default(DateTime) as completion date marks that no arc was finished;
                    // ProcessEpisodeCompleted skips setting an arc date for it.
                    SaveEpisodeCompleted(
                        prevArc.MongoId
                        , prevEpisode.EpisodeId
                        , (long)totalPlayDuration
                        , default(DateTime)
                        , nextArc.MongoId
                        , nextEpisode.EpisodeId
                        );

                    // Stores the next episode's Id under the key built by
                    // PlayerPrefsKey.EpisodeBeingPlayedNewEpisode; it is set without a flush.
                    PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode(), nextEpisode.Id);
                    
                }
            }
            //next episode to next arc
            else if (nextArc != null && nextEpisode != null)
            {
                // A next arc with no progress yet is built from content, locked, and then looked
                // up again so the rest of the branch works on the new object.
                var arcProgress = Parent.PlayingChild.GetArcProgress(nextArc.MongoId);
                if (arcProgress == null)
                {
                    AddArcProgressPlayingChildDataFromContent(nextArc);
                    arcProgress = Parent.PlayingChild.GetArcProgress(nextArc.MongoId);
                }
                // A locked next arc is unlocked only when Parent.UnlockAllArcs is true; its first
                // episode is still unlocked below either way.
                if (arcProgress.IsLock)
                {
                    if(Parent.UnlockAllArcs)
                        arcProgress.Unlock();
                }
                // The next arc always starts at episode index 0, whatever nextEpisode is;
                // nextEpisode's ids are used only for the queued entry and the stored key.
                EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(0);

                if (episodeProgress.IsLock)
                {
                    //latest episode and arc name
                    GameData.Instance.OngoingSeasonName = ContentDataManager.Instance.GetSeasonOfArc(prevArc.MongoId).Title;
                    // Here the completion date is the current time, so ProcessEpisodeCompleted
                    // later sets it on prevArc's progress.
                    DateTime completedDate = DateTime.Now;

                    episodeProgress.Unlock();

                    DateTime lastDate = Convert.ToDateTime(PlayerPrefs.GetString("PlayDuration"));
                    double totalPlayDuration = (DateTime.Now - lastDate).TotalSeconds;
                    Parent.PlayingChild.UpdateLastCompletingEpisodeDate();

                    SaveEpisodeCompleted(
                        prevArc.MongoId
                        ,prevEpisode.EpisodeId
                        , (long)totalPlayDuration
                        , completedDate
                        ,nextArc.MongoId
                        , nextEpisode.EpisodeId
                        );

                    PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode(), nextEpisode.Id);
                    
                }


                // Marks prevArc finished once: its completed date is set only if it has none yet,
                // whether or not the next episode was newly unlocked above.
                arcProgress = Parent.PlayingChild.GetArcProgress(prevArc.MongoId);
                if (!arcProgress.IsArcHasCompleted)
                {
                    DateTime completedDate = DateTime.Now;
                    arcProgress.SetCompletedDate(completedDate);
                }





                
            }
            //final episode
            else
            {
                // Final episode: the arc's completion is recorded only once, and the queued entry
                // has empty next ids.
                var arcProgress = Parent.PlayingChild.GetArcProgress(prevArc.MongoId);

                if (!arcProgress.IsArcHasCompleted)
                {
                    DateTime completedDate = DateTime.Now;
                    arcProgress.SetCompletedDate(completedDate);

                    // Same PlayDuration rule as above: the key must hold a parseable date, and the
                    // elapsed seconds are truncated to a whole number.
                    DateTime lastDate = Convert.ToDateTime(PlayerPrefs.GetString("PlayDuration"));
                    double totalPlayDuration = (DateTime.Now - lastDate).TotalSeconds;

                    SaveEpisodeCompleted(
                        prevArc.MongoId
                        ,prevEpisode.EpisodeId
                        , (long)totalPlayDuration
                        , completedDate
                        ,string.Empty
                        , string.Empty
                        );
                }
                
            }
        }

        

        public void SubscirbedArc(ArcData arc)
        {
            for (int i = 0; i < arc.Episodes.Count; i++)
            {
                for (int j = 0; j < arc.Episodes[i].MiniGames.Length; j++)
                {
                    MiniGameData data = null;
                    if (data == null)
                    {
                        continue;
                    }
                    UnlockMiniGame(data);
                }
            }
            PlayerPrefs.Save();
        }

        public void UnlockMiniGame(MiniGameData miniGame)
        {
        }


        #region Save Progress

        /// <summary>
        /// Sends only the head of the stored queue, chosen by its type. A missing key returns at
        /// once and an empty array removes the key instead. Quiz-additional-trophy and energy
        /// entries have no request: they are removed on the spot without setting _isBusy, so
        /// DoSendLocalProgress moves straight on to the next entry.
        /// </summary>
        private void SendLocalProgressToServer()
        {
            if (!PlayerPrefs.HasKey("LocalDataProgress")) {
                return;
            }

            // Parsed fresh from PlayerPrefs each time, so the head is the oldest stored entry and
            // reflects removals made by earlier callbacks.
            JSONObject cache = new JSONObject(PlayerPrefs.GetString("LocalDataProgress"),-2, false, false);
            if (cache.Count <= 0) {
                PlayerPrefs.DeleteKey("LocalDataProgress");
                return;
            }

            // Kept in a field because the chosen Send method reads its ids, star and answers from
            // this entry after the switch.
            _sendingProgress = cache[0];
            switch ((ProgressType)_sendingProgress.GetField("type").iVal)
            {
                case ProgressType.BookTrophy:
                    SendSetBookTrophyCompletedRequest();
                    break;
                case ProgressType.MiniGameTrophy:
                    SendSetMiniGameEpisodeStarRequest();
                    break;
                case ProgressType.AdditionalTrophy:
                    SendSetAdditionalTrophyCompletedRequest();
                    break;
                case ProgressType.QuizAdditionalTrophy:
                    RemoveTheOldestProgress();
                    break;
                case ProgressType.EnergiKebaikan:
                    RemoveTheOldestProgress();
                    break;
                case ProgressType.FoundCharacter:
                    SendFoundCharacterUnlockedRequest();
                    break;
                case ProgressType.KartuKebaikan:
                    SendKartuKebaikanUnlockedRequest();
                    break;
                case ProgressType.Trivium:
                    SendTriviumEncyclopediaUnlockedRequest();
                    break;
                case ProgressType.IslamicEncyclopedia:
                    SendIslamicEncyclopediaUnlockedRequest();
                    break;
                case ProgressType.MiniGameGrinding:
                    SendSetMiniGameGrindingStar();
                    break;
                case ProgressType.EpisodeCompleted:
                    SendSetEpisodeCompleted();
                    break;
                case ProgressType.SetQuizAnswers:
                    SendSetQuizAnswers();
                    break;
                case ProgressType.UnlockComic:
                    SendComicUnlockedRequest();
                    break;
                case ProgressType.SetEvaluationAnswer:
                    SendSetEvaluationAnswers();
                    break;
                case ProgressType.SetUnlockedSeasonsRead:
                    SendSetUnlockedSeasonsRead();
                    break;
            }
        }

        /// <summary>
        /// Rewrites the stored queue without its first element and flushes: [A,B,C] becomes [B,C],
        /// while [A] or an empty array removes the key, which makes IsSync true. It always drops
        /// index 0, so it must run only while the head is the entry just sent.
        /// </summary>
        private void RemoveTheOldestProgress()
        {
            JSONObject cache = new JSONObject();
            JSONObject json = new JSONObject(PlayerPrefs.GetString("LocalDataProgress"), -2, false, false);
            if (json.Count <= 1)
            {
                PlayerPrefs.DeleteKey("LocalDataProgress");
            } else
            {
                for (int i = 1; i < json.Count; i++)
                {
                    cache.Add(json[i]);
                }
                PlayerPrefs.SetString("LocalDataProgress", cache.ToString());
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Sends the head entry's arc and episode ids for the playing child. The callback removes
        /// the entry only on IsSuccess with code 0 and clears _isBusy in every case, so a failed
        /// entry stays at the head.
        /// </summary>
        private void SendSetBookTrophyCompletedRequest()
        {
            _isBusy = true;
            setBookTrophyCompleted = new SetBookTrophyCompletedRequest();
            setBookTrophyCompleted.OnBookTrophyCompletedActonComplete = OnBookTrophyCompletedActonComplete;
            setBookTrophyCompleted.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                );
        }

        private void OnBookTrophyCompletedActonComplete(BookTrophyCompletedActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Also sends the mini-game index and star, both read back as ints.
        /// </summary>
        private void SendSetMiniGameEpisodeStarRequest() { 
            _isBusy = true;
            setMiniGameEpisodeStar = new SetMinigameEpisodeStarRequest();
            setMiniGameEpisodeStar.OnSetMiniGameEpisodeStarActionCompleted = OnSetMiniGameEpisodeStarActionCompleted;
            setMiniGameEpisodeStar.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                , _sendingProgress.GetField("mini_game_index").iVal
                , _sendingProgress.GetField("star").iVal);
        }

        private void OnSetMiniGameEpisodeStarActionCompleted(SetMinigameEpisodeStarActionResult result) {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Sends the arc and episode ids; on failure the entry stays and the send loop stops there.
        /// </summary>
        private void SendSetAdditionalTrophyCompletedRequest() {
            _isBusy = true;
            setAdditionalTrophyCompleted = new SetAdditionalTrophyCompletedRequest();
            setAdditionalTrophyCompleted.OnAdditionalTrophyCompletedActionComplete = OnAdditionalTrophyCompletedActionComplete;
            setAdditionalTrophyCompleted.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                );
        }

        private void OnAdditionalTrophyCompletedActionComplete(AdditionalTrophyCompletedActionResult result) {
            if (result.IsSuccess && result.ErrorCode == 0) {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Sends the character id along with arc and episode; a local request object is enough
        /// since the callback needs nothing from it.
        /// </summary>
        private void SendFoundCharacterUnlockedRequest() {
            _isBusy = true;
            var setCharaUnlockRequest = new SetCharaUnlockRequest();
            setCharaUnlockRequest.OnCompleted = OnSetCharacterUnlockRequestCompleted;
            setCharaUnlockRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                , _sendingProgress.GetField("character_id").str
                );
        }

        /// <summary>
        /// Success here is judged by the error code alone; IsSuccess is not read.
        /// </summary>
        private void OnSetCharacterUnlockRequestCompleted(SetCharaUnlockResult result)
        {
            if (result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Carries only arc and episode ids; success is judged by error code 0 alone.
        /// </summary>
        private void SendKartuKebaikanUnlockedRequest() { 
            _isBusy = true;
            var setKartuKebaikanUnlockRequest = new SetKartuKebaikanUnlockRequest();
            setKartuKebaikanUnlockRequest.OnCompleted = OnSetKartuKebaikanUnlockRequestCompleted;
            setKartuKebaikanUnlockRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                );
        }

        private void OnSetKartuKebaikanUnlockRequestCompleted(BaseActionResult result)
        {
            if(result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Carries only arc and episode ids, and its callback likewise checks the error code alone.
        /// </summary>
        private void SendTriviumEncyclopediaUnlockedRequest() {
            _isBusy = true;
            var setTriviumUnlockRequest = new SetTriviumUnlockRequest();
            setTriviumUnlockRequest.OnCompleted = OnSetTriviumUnlockRequestCompleted;
            setTriviumUnlockRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                );
        }

        private void OnSetTriviumUnlockRequestCompleted(TriviumCompletedResult result)
        {
            if(result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Sends the encyclopedia id as well; success is judged by error code 0 alone.
        /// </summary>
        private void SendIslamicEncyclopediaUnlockedRequest() { 
            _isBusy = true;
            var setEncyUnlockRequest = new SetEncyUnlockRequest();
            setEncyUnlockRequest.OnCompleted = OnSetIslamicEncyclopediaUnlockedRequestCompleted;
            setEncyUnlockRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                , _sendingProgress.GetField("islamic_encyclopedia_id").str
                );
        }

        private void OnSetIslamicEncyclopediaUnlockedRequestCompleted(EncyUnlockResult result)
        {
            if (result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Grinding entries carry a mini-game id and a star, with no arc or episode.
        /// </summary>
        private void SendSetMiniGameGrindingStar() {
            _isBusy = true;
            setMiniGameStar = new SetMinigameStarRequest();
            setMiniGameStar.OnSetMinigameStarActionCompleted = OnSetMinigameStarActionCompleted;
            setMiniGameStar.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("mini_game_id").str
                , _sendingProgress.GetField("star").iVal
                );
        }

        /// <summary>
        /// On success the server's grinding count replaces the local counter for that mini-game,
        /// reached through Instance; the local lookup must find the mini-game.
        /// </summary>
        private void OnSetMinigameStarActionCompleted(SetMinigameStarActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                PlayerDataManager.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(result.MinigameId).GrindingCounter = result.GrindingCount;
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// play_duration was stored as a float and is cast back to whole seconds; the next ids and
        /// completed date in the entry stay local.
        /// </summary>
        private void SendSetEpisodeCompleted() {
            _isBusy = true;
            setEpisodeCompleted = new SetEpisodeCompletedRequest();
            setEpisodeCompleted.OnEpisodeCompletedActionComplete = OnEpisodeCompletedActionComplete;
            setEpisodeCompleted.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                , (long)_sendingProgress.GetField("play_duration").f
                );
        }

        private void OnEpisodeCompletedActionComplete(EpisodeCompletedActionResult result) {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Rebuilds the answer array from the entry's JSON, one AnswerData per element with its
        /// question id and correct flag, then sends it with the comic id. An empty answers array
        /// sends zero answers.
        /// </summary>
        private void SendSetQuizAnswers() {
            _isBusy = true;
            var setQuizAnswerRequest = new SetQuizAnswerRequest();
            setQuizAnswerRequest.OnSetQuizAnswerActionCompleted = OnSetQuizAnswerActionCompleted;
            JSONObject jsonAnswers = _sendingProgress.GetField("answers");
            AnswerData[] answers = new AnswerData[jsonAnswers.Count];
            for (int i = 0; i < answers.Length; i++)
            {
                JSONObject json = jsonAnswers[i];
                answers[i] = new AnswerData(json.GetField("question_id").str, json.GetField("correct").b);
            }
            setQuizAnswerRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("comic_id").str
                , answers);
        }

        private void OnSetQuizAnswerActionCompleted(BaseActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        private void SendComicUnlockedRequest() {
            _isBusy = true;
            var setComicUnlockedRequest = new SetComicUnlockedRequest();
            setComicUnlockedRequest.OnCompleted = OnSetComicUnlockedRequestCompleted;
            setComicUnlockedRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , _sendingProgress.GetField("episode_id").str
                );
        }

        private void OnSetComicUnlockedRequestCompleted(BaseActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Same rebuild as the quiz answers, sent with the arc id instead of a comic id.
        /// </summary>
        private void SendSetEvaluationAnswers() {
            _isBusy = true;
            var setEvaluationAnswerRequest = new SetEvaluationAnswerRequest();
            setEvaluationAnswerRequest.OnSetEvaluationAnswerActionCompleted = OnSetEvaluationAnswerActionCompleted;
            JSONObject jsonAnswers = _sendingProgress.GetField("answers");
            AnswerData[] answers = new AnswerData[jsonAnswers.Count];
            for (int i = 0; i < answers.Length; i++)
            {
                JSONObject json = jsonAnswers[i];
                answers[i] = new AnswerData(json.GetField("question_id").str, json.GetField("correct").b);
            }
            setEvaluationAnswerRequest.SendRequest(
                Parent.PlayingChild.Id
                , _sendingProgress.GetField("arc_id").str
                , answers);
        }

        private void OnSetEvaluationAnswerActionCompleted(BaseActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// The entry carries no fields besides its type, and the request is sent with no arguments.
        /// </summary>
        private void SendSetUnlockedSeasonsRead() {
            _isBusy = true;
            var setUnlockSeasonReadRequest = new SetUnlockSeasonsReadRequest();
            setUnlockSeasonReadRequest.OnCompleted = OnSetUnlockedSeasonsRead;
            setUnlockSeasonReadRequest.SendRequest();
        }

        private void OnSetUnlockedSeasonsRead(BaseActionResult result)
        {
            if (result.IsSuccess && result.ErrorCode == 0)
            {
                RemoveTheOldestProgress();
            }
            _isBusy = false;
        }

        /// <summary>
        /// Clears _isBusy so a DoSendLocalProgress loop waiting on a callback that never arrives
        /// can continue; a late callback would only clear it again.
        /// </summary>
        public void ResetBusyStatus() {
            if (_isBusy) { 
                _isBusy = false;
            }
        }

        #region SAVE DATA
        /// <summary>
        /// Queues in memory only; the entry reaches PlayerPrefs on the next Save or
        /// SaveCacheToStorage.
        /// </summary>
        public void SaveBookTrophyCompleted(string arcId, string episodeId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.BookTrophy);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            AddCache(json);
        }

        /// <summary>
        /// index is the mini-game's position in the episode's MiniGames array, as
        /// ProcessMiniGameTrophy reads it back.
        /// </summary>
        public void SaveMiniGameTrophy(string arcId, string episodeId, int index, int star)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.MiniGameTrophy);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            json.AddField("mini_game_index", index);
            json.AddField("star", star);
            AddCache(json);
        }

        public void SaveAdditionalTrophyCompleted(string arcId, string episodeId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.AdditionalTrophy);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            AddCache(json);
        }

        /// <summary>
        /// Stores a delta: ProcessEnergiKebaikan adds it, so 5 on top of 40 gives 45. No request is
        /// made for it when the queue is sent.
        /// </summary>
        public void SaveEnergiKebaikan(int energiKebaikan)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.EnergiKebaikan);
            json.AddField("energi_kebaikan", energiKebaikan);
            AddCache(json);
        }

        /// <summary>
        /// Character, comic, card, trivium and encyclopedia entries all go to _cache and need a
        /// later Save to be stored.
        /// </summary>
        public void SaveFoundCharacter(string arcId, string episodeId, string characterId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.FoundCharacter);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            json.AddField("character_id", characterId);
            AddCache(json);
        }

        public void SaveComicUnlocked(string arcId, string episodeId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.UnlockComic);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            AddCache(json);
        }

        public void SaveKartuKebaikanUnlocked(string arcId, string episodeId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.KartuKebaikan);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            AddCache(json);
        }

        public void SaveTriviumUnlocked(string arcId, string episodeId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.Trivium);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            AddCache(json);
        }

        public void SaveIslamicEncyclopediaUnlocked(string arcId, string episodeId, string islamicEncyclopediaId)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.IslamicEncyclopedia);
            json.AddField("arc_id", arcId);
            json.AddField("episode_id", episodeId);
            json.AddField("islamic_encyclopedia_id", islamicEncyclopediaId);
            AddCache(json);
        }

        /// <summary>
        /// Goes to _cache directly rather than through AddCache, with the same effect.
        /// </summary>
        public void SaveGrindingMiniGameStar(string miniGameId, int star)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.MiniGameGrinding);
            json.AddField("mini_game_id", miniGameId);
            json.AddField("star", star);
            _cache.Add(json);
        }

        /// <summary>
        /// Builds the EpisodeCompleted entry. Play duration is stored as a float, which is exact
        /// for whole seconds below 2^24 = 16,777,216. completedDate is written with ToString in the
        /// current culture and read back by Convert.ToDateTime, so writing and reading must share a
        /// culture; a default date is written as well and later skipped.
        /// </summary>
        public void SaveEpisodeCompleted(
            string prevArcId
            , string episodeId
            , long playDuration
            , DateTime completedDate
            , string nextArcId
            , string nextEpisodeId
        )
        {
            float fPlayDuration = playDuration;
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.EpisodeCompleted);
            json.AddField("arc_id", prevArcId);
            json.AddField("episode_id", episodeId);
            json.AddField("next_arc_id", nextArcId);
            json.AddField("next_episode_id", nextEpisodeId);
            json.AddField("play_duration", fPlayDuration);
            json.AddField("completed_date", completedDate.ToString());
            AddCache(json);
        }

        /// <summary>
        /// Single point where most queued entries enter _cache; nothing here reaches the server
        /// until moved to PlayerPrefs.
        /// </summary>
        private void AddCache(JSONObject data)
        {
            _cache.Add(data);
        }

        /// <summary>
        /// Unlike the in-memory Save methods this appends straight to the stored queue and flushes,
        /// so it can land ahead of older entries still waiting in _cache.
        /// </summary>
        public void SaveQuizAnswers(string comicId, AnswerData[] answers)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.SetQuizAnswers);
            json.AddField("comic_id", comicId);
            JSONObject jsonAnswers = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < answers.Length; i++)
            {
                JSONObject jsonAnswer = new JSONObject();
                jsonAnswer.AddField("question_id", answers[i].Question);
                jsonAnswer.AddField("correct", answers[i].Correct);
                jsonAnswers.Add(jsonAnswer);
            }
            json.AddField("answers", jsonAnswers);
            SaveDataToStorage(json, true);
        }

        /// <summary>
        /// Written straight to storage like quiz answers; SyncLocalProgress has no case for this
        /// type, so it is only sent.
        /// </summary>
        public void SaveEvaluationAnswers(string arcId, AnswerData[] answers)
        {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.SetEvaluationAnswer);
            json.AddField("arc_id", arcId);
            JSONObject jsonAnswers = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < answers.Length; i++)
            {
                JSONObject jsonAnswer = new JSONObject();
                jsonAnswer.AddField("question_id", answers[i].Question);
                jsonAnswer.AddField("correct", answers[i].Correct);
                jsonAnswers.Add(jsonAnswer);
            }
            json.AddField("answers", jsonAnswers);
            SaveDataToStorage(json, true);
        }

        /// <summary>
        /// Stored at once with no payload beyond its type; like the answer entries it is only sent,
        /// never replayed locally.
        /// </summary>
        public void SaveUnlockedSeasonsRead() {
            JSONObject json = new JSONObject();
            json.AddField("type", (int)ProgressType.SetUnlockedSeasonsRead);
            SaveDataToStorage(json, true);
        }
        #endregion

        /// <summary>
        /// Moves the in-memory queue onto the end of the stored one.
        /// </summary>
        public void SaveCacheToStorage(bool isDirectSave)
        {
            // Each entry is appended on its own, re-reading and rewriting the stored string per
            // entry, with one flush at the end when isDirectSave is true.
            for (int i = 0; i < _cache.Count; i++)
            {
                SaveDataToStorage(_cache[i], false);
            }
            // Reset after copying so the same entries are not appended twice by a later call.
            _cache = new JSONObject(JSONObject.Type.ARRAY);
            if (isDirectSave)
                PlayerPrefs.Save();
        }
        /// <summary>
        /// Appends one entry to the stored queue; a missing key reads as the empty array "[]". With
        /// isDirectSave false the value is set but the flush is left to the caller.
        /// </summary>
        public void SaveDataToStorage(JSONObject data,bool isDirectSave){
            JSONObject cache = new JSONObject(PlayerPrefs.GetString("LocalDataProgress", "[]"), -2, false, false);
            cache.Add(data);
            PlayerPrefs.SetString("LocalDataProgress", cache.ToString());
            if (isDirectSave)
                PlayerPrefs.Save();
        }

        /// <summary>
        /// Applies the stored entries to the playing child, then sends them to the server in order.
        /// </summary>
        public void SyncLocalProgress()
        {
            // Reads the stored queue only; entries still in _cache are neither applied nor sent.
            JSONObject cache = new JSONObject(PlayerPrefs.GetString("LocalDataProgress", "[]"), -2, false, false);
            foreach (JSONObject data in cache.list)
            {
                // Quiz answers, evaluation answers and season-read entries have no case here and
                // only take part in sending.
                switch ((ProgressType)data.GetField("type").iVal)
                {
                    case ProgressType.BookTrophy:
                        ProcessBookTrophyCompleted(data);
                        break;
                    case ProgressType.MiniGameTrophy:
                        ProcessMiniGameTrophy(data);
                        break;
                    case ProgressType.AdditionalTrophy:
                        ProcessAdditionalTrophy(data);
                        break;
                    case ProgressType.QuizAdditionalTrophy:
                        ProcessQuizAdditionalTrophyStar(data);
                        break;
                    case ProgressType.EnergiKebaikan:
                        ProcessEnergiKebaikan(data);
                        break;
                    case ProgressType.FoundCharacter:
                        ProcessFoundCharacter(data);
                        break;
                    case ProgressType.KartuKebaikan:
                        ProcessKartuKebaikan(data);
                        break;
                    case ProgressType.Trivium:
                        ProcessTrivium(data);
                        break;
                    case ProgressType.IslamicEncyclopedia:
                        ProcessIslamicEncyclopedia(data);
                        break;
                    case ProgressType.MiniGameGrinding:
                        ProcessMiniGameGrinding(data);
                        break;
                    case ProgressType.EpisodeCompleted:
                        ProcessEpisodeCompleted(data);
                        break;
                    case ProgressType.UnlockComic:
                        ProcessComicUnlocked(data);
                        break;
                }
            }
            // Started after every entry is applied, so local state shows the queued progress even
            // if sending stops early.
            SendLocalProgress();
        }

        /// <summary>Starts sending the stored entries to the server, in order.</summary>
        public void SendLocalProgress()
        {
            // Each call starts its own coroutine.
            StartCoroutine(DoSendLocalProgress());
        }

        /// <summary>
        /// Sends the head entry until the queue is empty or an entry stays (its request failed), which
        /// then waits for the next sync.
        /// </summary>
        private IEnumerator DoSendLocalProgress()
        {
            // The queue [A,B] is read as sent and A goes out; success leaves [B], which differs,
            // so B is sent, and its success deletes the key and ends the loop. If A fails the
            // string stays equal to sent and the loop ends with A still queued until the next
            // sync.
            string sent = null;
            while (PlayerPrefs.HasKey("LocalDataProgress") && PlayerPrefs.GetString("LocalDataProgress") != sent)
            {
                sent = PlayerPrefs.GetString("LocalDataProgress");
                SendLocalProgressToServer();
                // Waits one frame at a time for the callback; entries removed without a request
                // never set _isBusy, so the loop goes straight on.
                while (_isBusy)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Moves _cache into PlayerPrefs; isDirectSave also has PlayerPrefs.Save write it out.
        /// </summary>
        public void Save(bool isDirectSave)
        {
            SaveCacheToStorage(isDirectSave);
        }

        #region Process Data
        /// <summary>
        /// Each Process method replays one stored entry onto the playing child. A missing arc or
        /// episode makes the entry a silent no-op locally, while it still stays queued for sending.
        /// </summary>
        private void ProcessBookTrophyCompleted(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }

            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }

            episodeProgress.BookTrophyCompleted = true;


        }

        private void ProcessMiniGameTrophy(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            // mini_game_index indexes the episode's MiniGames array directly and must be in range.
            MiniGameProgress miniGameProgress = episodeProgress.MiniGames[data.GetField("mini_game_index").iVal];
            miniGameProgress.EpisodeStar = data.GetField("star").iVal;
        }

        private void ProcessAdditionalTrophy(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            episodeProgress.AdditionalTrophyCompleted = true;
        }

        /// <summary>
        /// No Save method in this class writes this type; such entries are applied here and dropped
        /// by the sender without a request.
        /// </summary>
        private void ProcessQuizAdditionalTrophyStar(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            episodeProgress.QuizStar = data.GetField("star").iVal;
        }

        /// <summary>
        /// Adds the stored delta instead of setting a value, so applying the same entry twice
        /// counts twice.
        /// </summary>
        private void ProcessEnergiKebaikan(JSONObject data)
        {
            Parent.PlayingChild.EnergiKebaikan += data.GetField("energi_kebaikan").iVal;
        }

        private void ProcessFoundCharacter(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            CharacterProgress chara = episodeProgress.GetCharacterProgress(data.GetField("character_id").str);
            chara.IsLock = false;
        }

        private void ProcessKartuKebaikan(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            episodeProgress.KartuKebaikan.IsLock = false;
        }

        private void ProcessTrivium(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            // Found always becomes true; the trivium is unlocked only when the parent's
            // UnlockSomeGeneralEncyclopedias is set.
            episodeProgress.Trivium.IsFound = true;
            if (Parent.UnlockSomeGeneralEncyclopedias) { 
                episodeProgress.Trivium.IsLock = false;
            }
        }

        private void ProcessIslamicEncyclopedia(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            IslamicEncyclopediapProgress encyclopedia = episodeProgress.GetIslamicEncyclopedia(data.GetField("islamic_encyclopedia_id").str);
            encyclopedia.IsFound = true;
            // Same rule as trivium, gated by UnlockSomeIslamicEncyclopedias.
            if (Parent.UnlockSomeIslamicEncyclopedias) { 
                encyclopedia.IsLock = false;
            }
        }

        private void ProcessMiniGameGrinding(JSONObject data)
        {
            // The stored star replaces the grinding star the rebuild gave.
            MiniGameGrindingProgress grindingProgress = Parent.PlayingChild.GetMiniGameGrindingProgress(data.GetField("mini_game_id").str);
            grindingProgress.GrindingStar = data.GetField("star").iVal;
        }

        /// <summary>
        /// Unlocks where the player arrived. With no progress for next_arc_id the arc is built from
        /// content, then unlocked, marked played and its first episode unlocked; otherwise the next
        /// episode is found by id and unlocked if locked. Afterwards a non-default completed date
        /// is set on the finished arc.
        /// </summary>
        private void ProcessEpisodeCompleted(JSONObject data)
        {

            string arcId = data.GetField("next_arc_id").str;
            var arcProgress = Parent.PlayingChild.GetArcProgress(arcId);

            //new arc
            if (arcProgress == null)
            {
                // AddArcProgressPlayingChildDataFromContent builds the arc with its lock flag set,
                // so the branch below unlocks it right away.
                AddArcProgressPlayingChildDataFromContent(ContentDataManager.Instance.GetArc(arcId));
                arcProgress = Parent.PlayingChild.GetArcProgress(arcId);
                if (arcProgress.IsLock)
                {
                    arcProgress.Unlock();

                    EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(0);

                    if (episodeProgress.IsLock)
                    {
                        arcProgress.MarkPlayed();
                        episodeProgress.Unlock();
                    }
                }
            }
            //next episode in the same arc
            else
            {
                // The next episode must exist in that arc's progress, since its lock flag is read
                // without a null check.
                EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("next_episode_id").str);
                if (episodeProgress.IsLock)
                {
                    episodeProgress.Unlock();
                }
            }

            // Entries from SaveEpisodeCompleted always carry completed_date. The default DateTime
            // written for a same-arc step parses back to default and is skipped, so only real arc
            // completions set a date.
            if (data.HasField("completed_date"))
            {
                string arcIdCompleted = data.GetField("arc_id").str;
                DateTime completedDate = Convert.ToDateTime(data.GetField("completed_date").str);
                arcProgress = Parent.PlayingChild.GetArcProgress(arcIdCompleted);
                if (arcProgress != null)
                {
                    if(completedDate != default(DateTime))
                    {
                        arcProgress.SetCompletedDate(completedDate);
                    }
                }
            }
        }

        /// <summary>
        /// Like the other lookups, but it also skips episodes that have no comic.
        /// </summary>
        private void ProcessComicUnlocked(JSONObject data)
        {
            ArcProgress arcProgress = Parent.PlayingChild.GetArcProgress(data.GetField("arc_id").str);
            if (arcProgress == null)
            {
                return;
            }
            EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(data.GetField("episode_id").str);
            if (episodeProgress == null)
            {
                return;
            }
            ComicProgress comic = episodeProgress.Comic;
            if (comic == null)
            {
                return;
            }
            comic.IsLock = false;
        }
        #endregion
        #endregion
        #endregion
    }
}
