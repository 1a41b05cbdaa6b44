/*
 * Builds and holds the in-memory catalogue of seasons, arcs, episodes, mini games, comics, trivia,
 * kartu kebaikan, characters and Islamic encyclopedias. Online-style loading copies records from
 * the cached MarketingContentData, while LoadOfflineContent builds arcs and their content from
 * AssetBundleDummy. Each kind is loaded by a coroutine behind an Initializing/Initialized flag
 * pair. DoLoadArcs runs the other loaders one after another, waiting on each through delegate
 * handlers and a shared completion flag, then builds arcs, numbers episodes and stamps season, arc
 * and episode positions onto the content. Every kind is stored twice, as an ordered list and as a
 * dictionary keyed by id, and the ReplaceIdToMongoId helpers re-key only the dictionary. Lookup
 * helpers read these stores, and presentation helpers fetch sprites, text and configurations from
 * marketing data, Resources or loaded asset bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Random = UnityEngine.Random;
using System.Linq;

using Newtonsoft.Json.Linq;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using LansaRen.PHPServerConn.HttpRequest.User;
using GARRETRA.MarketingTool;

using GARRETRA.AssetBundleSystem;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    using GARRETRA.Data; // in the namespace, so its data classes win over the LansaRen ones of the same names
    /// <summary>
    /// One manager component for the whole content catalogue. StopLoadContent clears the
    /// in-progress flags and callbacks but keeps every Initialized flag and all loaded lists, so
    /// content that has already loaded is not fetched again later in the session.
    /// </summary>
    [Prefab("Content Data Manager")]
    public class ContentDataManager : Singleton<ContentDataManager>
    {
        #region Private Datas
        /// <summary>
        /// LoadQuiz treats a non-null value here as already loaded and fires OnLoadQuizCompleted at
        /// once instead of starting DoLoadMiniGameQuiz.
        /// </summary>
        private MiniGameData _quiz;
        #endregion

        #region Public Action
        /// <summary>
        /// These public multicast delegates are invoked when a loader finishes, fails or reports
        /// progress. DoLoadArcs appends its own handlers with +=, so a caller that assigns with =
        /// replaces every handler already attached, including those handlers. StopLoadContent sets
        /// all of them to null.
        /// </summary>
        public UnityAction OnLoadCommonsCompleted;
        public UnityAction OnLoadCommonsFailed;

        /// <summary>
        /// Seasons are the last dependency DoLoadArcs waits on, because building arcs looks each
        /// one up through GetSeasonOfArc.
        /// </summary>
        public UnityAction OnLoadSeasonsCompleted;
        public UnityAction<float> OnLoadSeasonsProgressUpdated;
        public UnityAction OnLoadSeasonsFailed;

        /// <summary>
        /// Fired when DoLoadArcs ends successfully, or at once from LoadArcs if arcs are already
        /// initialized, including by LoadOfflineContent.
        /// </summary>
        public UnityAction OnLoadArcsCompleted;
        public UnityAction<float> OnLoadArcsProgressUpdated;
        public UnityAction OnLoadArcsFailed;

        public UnityAction OnLoadMiniGamesCompleted;
        public UnityAction<float> OnLoadMiniGamesProgressUpdated;
        public UnityAction OnLoadMiniGamesFailed;

        public UnityAction OnLoadComicsCompleted;
        public UnityAction<float> OnLoadComicProgressUpdated;
        public UnityAction OnLoadComicsFailed;

        public UnityAction OnLoadTriviaCompleted;
        public UnityAction<float> OnLoadTriviaProgressUpdated;
        public UnityAction OnLoadTriviaFailed;

        public UnityAction OnLoadKartuKebaikansCompleted;
        public UnityAction<float> OnLoadKartuKebaikansProgressUpdated;
        public UnityAction OnLoadKartuKebaikansFailed;

        public UnityAction OnLoadIslamicEncyclopediasCompleted;
        public UnityAction<float> OnLoadIslamicEncyclopediasProgressUpdated;
        public UnityAction OnLoadIslamicEncyclopediasFailed;

        public UnityAction OnLoadCharactersCompleted;
        public UnityAction<float> OnLoadCharactersProgressUpdated;
        public UnityAction OnLoadCharactersFailed;

        public UnityAction OnLoadQuizCompleted;
        public UnityAction<float> OnLoadQuizProgressUpdated;
        public UnityAction OnLoadQuizFailed;

        /// <summary>
        /// While DoLoadArcs waits on a stage, these fields hold a copy of that stage's delegates,
        /// and the arc dependency handlers subtract themselves from these copies when they run.
        /// </summary>
        public UnityAction CurrentLoadedDependenciesFailedCallback;
        public UnityAction<float> CurrentLoadedDependenciesProgressUpdatedCallback;
        public UnityAction CurrentLoadedDependenciesCompletedCallback;

        /// <summary>
        /// These hold the comic-stage counterparts that the OnLoadComicDependencies handlers
        /// subtract themselves from.
        /// </summary>
        public UnityAction CurrentLoadedComicDependenciesFailedCallback;
        public UnityAction<float> CurrentLoadedComicDependenciesProgressUpdatedCallback;
        public UnityAction CurrentLoadedComicDependenciesCompletedCallback;

        /// <summary>
        /// Raised by DoLoadSeasonAssetBundle one frame after LoadSeasonAssetBundle starts it.
        /// </summary>
        public UnityAction OnLoadSeasonAssetBundleCompleted;
        public UnityAction<float> OnLoadSeasonAssetBundleProgressUpdated;
        public UnityAction OnLoadSeasonAssetBundleFailed;
        #endregion

        #region Private Flags
        private bool _isOfflineContentInitialized = false;

        /// <summary>
        /// Each content kind has a flag pair. The Initializing flag makes a repeat Load call return
        /// while the coroutine runs, and the Initialized flag makes later Load calls fire Completed
        /// immediately instead of reloading.
        /// </summary>
        private bool _isCommonsInitialized = false;
        private bool _isCommonsInitializing = false;

        /// <summary>
        /// StopLoadContent resets only the Initializing half of each pair, so a stop part-way
        /// leaves Initialized false and the next Load call starts that loader from scratch.
        /// </summary>
        private bool _isSeasonsInitialized = false;
        private bool _isSeasonsInitializing = false;
        private bool _isArcsInitialized = false;
        private bool _isArcsInitializing = false;

        private bool _isMiniGamesInitialized = false;
        private bool _isMiniGamesInitializing = false;

        private bool _isComicsInitialized = false;
        private bool _isComicsInitializing = false;

        private bool _isTriviaInitialized = false;
        private bool _isTriviaInitializing = false;

        private bool _isKartuKebaikansInitialized = false;
        /// <summary>
        /// The spelling differs from _isKartuKebaikansInitialized. Both are used by
        /// LoadKartuKebaikans and DoLoadKartuKebaikans, so edits must keep the two names distinct.
        /// </summary>
        private bool _isKartuKebaiakansInitializing = false;

        private bool _isIslamicEncyclopediasInitialized = false;
        private bool _isIslamicEncyclopediasInitializing = false;

        private bool _isCharactersInitialized = false;
        private bool _isCharactersInitializing = false;

        /// <summary>
        /// This is the handshake between DoLoadArcs and its dependency handlers. Completed is set
        /// false before each stage and polled every frame, and Success is set true once at the
        /// start and flips to false if any stage fails.
        /// </summary>
        private bool _isLoadArcDependenciesSuccess = false;
        private bool _isLoadArcDependenciesCompleted = false;

        /// <summary>
        /// This is the comic-stage counterpart of the arc handshake. DoLoadComics sets the success
        /// flag true at its start and checks it before choosing Completed or Failed.
        /// </summary>
        private bool _isLoadComicDependenciesSucces = false;
        private bool _isLoadComicDependenciesCompleted = false;

        private bool _isQuizInitializing = false;

        /// <summary>
        /// LoadSeasonAssetBundle checks only the Initializing flag, so every call runs
        /// DoLoadSeasonAssetBundle again even after this is true.
        /// </summary>
        private bool _isSeasonAssetBundleInitialized = false;
        private bool _isSeasonAssetBundleInitializing = false;

        /// <summary>
        /// UnloadUnusedResources uses this to avoid starting a second unload while one is in
        /// progress. StopLoadContent resets it because StopAllCoroutines ends DoUnloadResources
        /// before it can clear the flag.
        /// </summary>
        private bool _isUnloadingResources = false;
        /// <summary>
        /// Every loader sets this single flag true on start and false on finish. During DoLoadArcs
        /// it therefore reads false between stages, because each nested loader clears it when it
        /// ends.
        /// </summary>
        private bool _isLoadingContent = false;
        #endregion

        #region Private Variables
        /// <summary>
        /// Counts the dependency stages of DoLoadArcs that have finished. Progress is this value
        /// plus the running stage's fraction, divided by 8. Example: three stages done and the
        /// fourth at 0.5 gives (3 + 0.5) / 8 = 0.4375.
        /// </summary>
        private float _completedLoadArcTask;
        private float _completedLoadComicTask;
        /// <summary>
        /// Eight is the number of dependency stages DoLoadArcs waits on: commons, mini games,
        /// comics, kartu kebaikan, characters, encyclopedias, trivia and seasons.
        /// </summary>
        private const float _totalLoadArcTask = 8f;
        private const float _totalLoadComicTask = 7f;
        /// <summary>
        /// This is the marketing content source that every DoLoad coroutine copies records from. It
        /// is cached once in Awake.
        /// </summary>
        private MarketingContentData _contentData;
        #endregion

        #region Private Containers
        /// <summary>
        /// Lists keep insertion order, which GetEpisode by index, the next-episode walk and
        /// GetMiniGame by index depend on.
        /// </summary>
        private List<SeasonData> _seasons = new List<SeasonData>();
        private List<ArcData> _arcs = new List<ArcData>();
        /// <summary>
        /// Maps a season id to its arcs in the order AddArc added them. Arc and episode numbers are
        /// derived from these lists. GetLastArcNumber and GetLastEpisodeNumber create an empty
        /// entry the first time a season id is seen.
        /// </summary>
        private Dictionary<string, List<ArcData>> _seasonArcDict = new Dictionary<string, List<ArcData>>();

        /// <summary>
        /// SerializeField makes Unity serialize these two private lists, so they appear in the
        /// Inspector.
        /// </summary>
        [SerializeField]
        private List<MiniGameData> _miniGames = new List<MiniGameData>();
        [SerializeField]
        private List<ComicData> _comics = new List<ComicData>();
        private List<KartuKebaikanData> _kartuKebaikans = new List<KartuKebaikanData>();
        /// <summary>
        /// Found characters are stored apart from _characters. A character can sit in both with the
        /// same instance, as DoLoadCharacters does, or in only one, as LoadOfflineContent can.
        /// </summary>
        private List<CharacterData> _foundCharacters = new List<CharacterData>();
        private List<CharacterData> _characters = new List<CharacterData>();
        private List<TriviaData> _trivia = new List<TriviaData>();
        private List<IslamicEncyclopediaData> _islamicEncyclopedias = new List<IslamicEncyclopediaData>();

        /// <summary>
        /// Each dictionary is keyed by the id passed to the matching Add method, and the
        /// ReplaceIdToMongoId helpers move an entry from its Id key to its MongoId key. The lists
        /// are not touched by re-keying, so the Get...ById scans still match on Id.
        /// </summary>
        private Dictionary<string, SeasonData> _seasonDict = new Dictionary<string, SeasonData>();
        private Dictionary<string, ArcData> _arcDict = new Dictionary<string, ArcData>();
        private Dictionary<string, MiniGameData> _miniGameDict = new Dictionary<string, MiniGameData>();
        private Dictionary<string, ComicData> _comicDict = new Dictionary<string, ComicData>();
        private Dictionary<string, KartuKebaikanData> _kartuKebaikanDict = new Dictionary<string, KartuKebaikanData>();
        private Dictionary<string, CharacterData> _foundCharacterDict = new Dictionary<string, CharacterData>();
        private Dictionary<string, CharacterData> _characterDict = new Dictionary<string, CharacterData>();
        private Dictionary<string, TriviaData> _triviaDict = new Dictionary<string, TriviaData>();
        private Dictionary<string, IslamicEncyclopediaData> _islamciEncyclopediaDict = new Dictionary<string, IslamicEncyclopediaData>();

        /// <summary>
        /// Gathers the SceneName of every mini game that AddMiniGame receives with Online false.
        /// Because it is a set, a scene shared by several mini games appears once.
        /// </summary>
        private HashSet<string> _offlineMiniGameScenes = new HashSet<string>();
        #endregion

        #region Properties
        /// <summary>
        /// These properties return the live lists, not copies. Adding or removing through them
        /// changes the catalogue without updating the matching dictionary.
        /// </summary>
        public List<SeasonData> Seasons { get { return _seasons; } }
        public List<ArcData> Arcs { get { return _arcs; } }
        public List<MiniGameData> MiniGames { get { return _miniGames; } }
        public List<ComicData> Comics { get { return _comics; } }
        public List<KartuKebaikanData> KartuKebaikans { get { return _kartuKebaikans; } }
        public List<CharacterData> Characters { get { return _characters; } }
        public List<CharacterData> FoundCharacters { get { return _foundCharacters; } }
        public List<TriviaData> Trivia { get { return _trivia; } }
        public List<IslamicEncyclopediaData> IslamicEncyclopedias { get { return _islamicEncyclopedias; } }
        public HashSet<string> OfflineMiniGameScenes { get { return _offlineMiniGameScenes; } }

        /// <summary>
        /// Only read in the shown code. LoadQuiz uses its null state to decide between finishing at
        /// once and running the quiz coroutine.
        /// </summary>
        public MiniGameData Quiz { get { return _quiz; } }
        public bool IsLoadingContent { get { return _isLoadingContent; } }
        #endregion

        /// <summary>
        /// The base Awake runs first. After it, the marketing data instance is cached for every
        /// DoLoad coroutine, which all read _contentData and would fail if it were null.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _contentData = MarketingContentData.Instance;
        }

        #region Load Function
        #region Load Commons
        /// <summary>
        /// LoadCommons starts DoLoadCommons or reports completion. If commons are already
        /// initialized, OnLoadCommonsCompleted runs synchronously inside this call, so DoLoadArcs
        /// must reset its completion flag before calling it.
        /// </summary>
        private void LoadCommons()
        {
            if (_isCommonsInitializing) return;

            if (_isCommonsInitialized){ OnLoadCommonsCompleted(); }
            else
            {
                _isCommonsInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadCommons());
            }
        }
        #endregion

        #region Load Offline Content

        /// <summary>
        /// Builds arcs, episodes and their referenced content from AssetBundleDummy without any
        /// request, then marks arcs initialized, so a later LoadArcs fires OnLoadArcsCompleted
        /// without running DoLoadArcs. It does nothing once arcs are initialized. It never calls
        /// AddSeason, so _seasons stays as it was, but arcs are still grouped under each season's
        /// id in _seasonArcDict.
        /// </summary>
        public void LoadOfflineContent()
        {
            #region Load All Arcs + Episodes Offline
            if (!_isArcsInitialized)
            {
                SeasonData season;
                for (int seasonIndex = 0; seasonIndex < AssetBundleDummy.Instance.Seasons.Length; seasonIndex++)
                {
                    season = AssetBundleDummy.Instance.Seasons[seasonIndex];
                    // The season's id doubles as its MongoId here, and that value becomes the
                    // _seasonArcDict key AddArc numbers against.
                    season.MongoId = season.Id;//id convert to mongodb
                    var arcs = AssetBundleDummy.Instance.GetArcsOfSeason(season);
                    foreach (var item in arcs)
                    {
                        // Arcs with Show false are skipped entirely, so their episodes and
                        // referenced content are never added here.
                        if (!item.Show) continue;
                        // A fresh ArcData is built and its fields copied, so the numbers AddArc
                        // later writes go onto this object, not onto the AssetBundleDummy item.
                        var arc = new ArcData();
                        arc.Id = item.Id;
                        arc.MongoId = arc.Id;//id convert to mongodb
                        arc.UIAssetBundleVersion = item.UIAssetBundleVersion;
                        arc.Title = item.Title;
                        #region Load Arcs
                        // Each episode is copied into a new EpisodeData and gets ArcId from the
                        // source arc. The content id arrays copied here drive the lookups that
                        // follow in this loop.
                        for (int i = 0; i < item.Episodes.Count; i++)
                        {
                            var episode = new EpisodeData();
                            episode.EpisodeId = item.Episodes[i].EpisodeId;
                            episode.Title = item.Episodes[i].Title;
                            episode.Characters = item.Episodes[i].Characters;
                            episode.Rooms = item.Episodes[i].Rooms;
                            episode.AdditionalTrophyType = item.Episodes[i].AdditionalTrophyType;
                            episode.Online = item.Episodes[i].Online;
                            episode.MiniGames = item.Episodes[i].MiniGames;
                            episode.Comic = item.Episodes[i].Comic;
                            episode.KartuKebaikan = item.Episodes[i].KartuKebaikan;
                            episode.Trivium = item.Episodes[i].Trivium;
                            episode.IslamicEncyclopedias = item.Episodes[i].IslamicEncyclopedias;
                            episode.FoundCharacters = item.Episodes[i].FoundCharacters;
                            episode.MainAssetBundleVersion = item.Episodes[i].MainAssetBundleVersion;
                            episode.SceneAssetBundleVersion = item.Episodes[i].SceneAssetBundleVersion;
                            episode.SceneCount = item.Episodes[i].SceneCount; ;
                            episode.ArcId = item.Id;
                            arc.Episodes.Add(episode);
                            #region Assigned Mini Games To Episode
                            // Mini games are attached to episodes and registered only for arcs
                            // with Release true. Encyclopedias, comics, trivia, kartu kebaikan and
                            // characters below are registered whatever Release is.
                            if (item.Release)
                            {
                                for (int miniGameIndex = 0; miniGameIndex < episode.MiniGames.Length; miniGameIndex++)
                                {
                                    // An id with no matching mini game in AssetBundleDummy returns
                                    // null and is skipped without a log.
                                    var miniGame = AssetBundleDummy.Instance.GetMiniGame(episode.MiniGames[miniGameIndex]);
                                    if (miniGame != null)
                                    {
                                        miniGame.MongoId = miniGame.Id;
                                        //assigned current game to current episode
                                        episode.AddMiniGame(miniGame);
                                        // Online is set false before AddMiniGame, because
                                        // AddMiniGame reads it to decide whether to put the scene
                                        // into OfflineMiniGameScenes.
                                        miniGame.Online = false;
                                        // A mini game referenced by several episodes is attached
                                        // to each episode. AddMiniGame keeps only the first entry
                                        // per id in the list and dictionary.
                                        AddMiniGame(miniGame, miniGame.Id);
                                    }
                                }
                            }
                            #endregion

                            #region Assigned Islamic Encyclopedia To Episode
                            // Encyclopedias are only registered here. Their arc and episode
                            // numbers are stamped by DoLoadArcs, not by this method.
                            for (int islamicEncyclopediaIndex = 0; islamicEncyclopediaIndex < episode.IslamicEncyclopedias.Length; islamicEncyclopediaIndex++)
                            {
                                var islamicEncyclopedia = AssetBundleDummy.Instance.GetIslamicEncyclopedia(episode.IslamicEncyclopedias[islamicEncyclopediaIndex]);
                                if (islamicEncyclopedia != null)
                                {
                                    islamicEncyclopedia.MongoId = islamicEncyclopedia.Id;
                                    islamicEncyclopedia.Online = false;
                                    AddIslamicEncyclopedia(islamicEncyclopedia, islamicEncyclopedia.Id);
                                }
                            }
                            #endregion
                            ////Add comic
                            if (item.Episodes[i].AdditionalTrophyType == TrophyType.Quiz)
                            {
                                // An episode whose trophy type is Quiz registers its comic, one
                                // whose type is Trivia registers its trivium, and any other type
                                // registers neither.
                                var comic = AssetBundleDummy.Instance.GetComic(item.Episodes[i].Comic);
                                if (comic != null)
                                {
                                    comic.MongoId = comic.Id;
                                    comic.Online = false;
                                    AddComic(comic, comic.Id);
                                }
                            }
                            else if (item.Episodes[i].AdditionalTrophyType == TrophyType.Trivia)
                            {
                                var trivium = AssetBundleDummy.Instance.GetTrivium(item.Episodes[i].Trivium);
                                if (trivium != null)
                                {
                                    trivium.MongoId = trivium.Id;
                                    trivium.Online = false;
                                    AddTrivium(trivium, trivium.Id);
                                }
                            }
                            ////Add kartu kebaikan
                            if (item.Episodes[i].KartuKebaikan != "<None>")
                            {
                                // A KartuKebaikan value equal to the "<None>" marker is skipped
                                // before lookup, and an id with no match also adds nothing.
                                var kartuKebaikan = AssetBundleDummy.Instance.GetKartuKebaikan(item.Episodes[i].KartuKebaikan);
                                if (kartuKebaikan != null)
                                {
                                    kartuKebaikan.MongoId = kartuKebaikan.Id;
                                    kartuKebaikan.Online = false;
                                    AddKartuKebaikan(kartuKebaikan, kartuKebaikan.Id);
                                }
                            }
                            ////Add Characters
                            for (int findex = 0; findex < episode.FoundCharacters.Length; findex++)
                            {
                                // FoundCharacters feed the found-character store and Characters
                                // feed the main character store. Each is a separate dictionary, so
                                // one character id can land in both.
                                var character = AssetBundleDummy.Instance.GetCharacter(episode.FoundCharacters[findex]);
                                if (character != null)
                                {
                                    character.MongoId = character.Id;
                                    character.Online = false;
                                    AddFoundCharacter(character, character.Id);
                                }
                            }
                            for (int eindex = 0; eindex < episode.Characters.Length; eindex++)
                            {
                                var character = AssetBundleDummy.Instance.GetCharacter(episode.Characters[eindex]);
                                if (character != null)
                                {
                                    character.MongoId = character.Id;
                                    character.Online = false;
                                    AddCharacter(character, character.Id);
                                }
                            }
                        }
                        #endregion
                        // AddArc is called after all episodes are appended, so its numbering
                        // covers them. Example: if the season already holds one arc of 3 episodes,
                        // this arc becomes Number 2 and its episodes become 4, 5 and so on.
                        AddArc(season.MongoId, arc, arc.Id);
                    }
                }
                ChangeMiniGameTitleName();
                // Setting this flag makes DoLoadArcs unnecessary. LoadArcs will report completion
                // immediately from now on.
                _isArcsInitialized = true;
            }
            #endregion
        }
        #endregion

        #region Load All Online & Offline Content
        #region Load Seasons ( All Seasons )
        /// <summary>
        /// LoadSeasons follows the shared guard pattern: it returns if running, fires Completed at
        /// once if done, and otherwise flags itself and starts DoLoadSeasons.
        /// </summary>
        private void LoadSeasons()
        {
            if (_isSeasonsInitializing) return;
            if (_isSeasonsInitialized)
            {
                if (OnLoadSeasonsCompleted != null) OnLoadSeasonsCompleted();
            }
            else
            {
                _isSeasonsInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadSeasons());
            }

        }
        #endregion

        #region Load Arcs ( All Arcs + All Episodes From All Seasons)
        /// <summary>
        /// LoadArcs is the public entry point for full loading. DoLoadArcs pulls in every other
        /// content kind first, so callers normally need only this method and OnLoadArcsCompleted.
        /// </summary>
        public void LoadArcs()
        {
            if (_isArcsInitializing) return;

            if (_isArcsInitialized) { if (OnLoadArcsCompleted != null) OnLoadArcsCompleted(); }
            else
            {
                _isArcsInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadArcs());
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// StopLoadContent halts every load and detaches all listeners, including ones attached by
        /// other objects. Initialized flags and loaded data stay, so only unfinished kinds reload
        /// on the next call.
        /// </summary>
        public void StopLoadContent()
        {
            // Flags are cleared here because a coroutine halted by StopAllCoroutines never reaches
            // the lines at its end that would clear its own Initializing flag.
            _isCommonsInitializing = false;
            _isSeasonsInitializing = false;
            _isArcsInitializing = false;
            _isMiniGamesInitializing = false;
            _isComicsInitializing = false;
            _isTriviaInitializing = false;
            _isKartuKebaiakansInitializing = false;
            _isIslamicEncyclopediasInitializing = false;
            _isCharactersInitializing = false;
            _isSeasonAssetBundleInitializing = false;

            _isLoadingContent = false;

            OnLoadCommonsCompleted = null;
            OnLoadCommonsFailed = null;

            OnLoadSeasonsCompleted = null;
            OnLoadSeasonsProgressUpdated = null;
            OnLoadSeasonsFailed = null;
            OnLoadArcsCompleted = null;
            OnLoadArcsProgressUpdated = null;
            OnLoadArcsFailed = null;

            OnLoadMiniGamesCompleted = null;
            OnLoadMiniGamesProgressUpdated = null;
            OnLoadMiniGamesFailed = null;

            OnLoadComicsCompleted = null;
            OnLoadComicProgressUpdated = null;
            OnLoadComicsFailed = null;

            OnLoadTriviaCompleted = null;
            OnLoadTriviaProgressUpdated = null;
            OnLoadTriviaFailed = null;

            OnLoadKartuKebaikansCompleted = null;
            OnLoadKartuKebaikansProgressUpdated = null;
            OnLoadKartuKebaikansFailed = null;

            OnLoadIslamicEncyclopediasCompleted = null;
            OnLoadIslamicEncyclopediasProgressUpdated = null;
            OnLoadIslamicEncyclopediasFailed = null;

            OnLoadCharactersCompleted = null;
            OnLoadCharactersProgressUpdated = null;
            OnLoadCharactersFailed = null;

            OnLoadQuizCompleted = null;
            OnLoadQuizProgressUpdated = null;
            OnLoadQuizFailed = null;

            CurrentLoadedDependenciesFailedCallback = null;
            CurrentLoadedDependenciesProgressUpdatedCallback = null;
            CurrentLoadedDependenciesCompletedCallback = null;
            CurrentLoadedComicDependenciesFailedCallback = null;
            CurrentLoadedComicDependenciesProgressUpdatedCallback = null;
            CurrentLoadedComicDependenciesCompletedCallback = null;

            OnLoadSeasonAssetBundleCompleted = null;
            OnLoadSeasonAssetBundleProgressUpdated = null;
            OnLoadSeasonAssetBundleFailed = null;

            // StopAllCoroutines ends every coroutine started on this component, including
            // DoUnloadResources. The unloading flag is reset next so UnloadUnusedResources can
            // start again.
            StopAllCoroutines();
            _isUnloadingResources = false;
        }

        #region Load Mini Games
        /// <summary>
        /// Same guard pattern as LoadSeasons. DoLoadArcs attaches its handlers before calling this
        /// method, so the synchronous Completed call in the initialized branch still advances its
        /// wait.
        /// </summary>
        private void LoadMiniGames()
        {
            if (_isMiniGamesInitializing) return;

            if (_isMiniGamesInitialized) { if (OnLoadMiniGamesCompleted != null) OnLoadMiniGamesCompleted(); }
            else
            {
                _isMiniGamesInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadMiniGames());
            }
        }
        #endregion

        #region Load Comics

        /// <summary>
        /// Same guard pattern. A comics load that is already running returns early, but
        /// DoLoadArcs's handler, which is already attached, still fires when that run finishes.
        /// </summary>
        private void LoadComics()
        {
            if (_isComicsInitializing) return;

            if (_isComicsInitialized) { if (OnLoadComicsCompleted != null) OnLoadComicsCompleted(); }
            else
            {
                _isComicsInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadComics());
            }
        }
        #endregion

        #region Load KartuKebaikans
        /// <summary>
        /// This guard uses the _isKartuKebaiakansInitializing spelling for the running state and
        /// the _isKartuKebaikansInitialized spelling for the done state.
        /// </summary>
        private void LoadKartuKebaikans()
        {
            if (_isKartuKebaiakansInitializing) return;

            if (_isKartuKebaikansInitialized) { if (OnLoadKartuKebaikansCompleted != null) OnLoadKartuKebaikansCompleted(); }
            else
            {
                _isKartuKebaiakansInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadKartuKebaikans());
            }
        }
        #endregion

        #region Load Trivia
        /// <summary>
        /// Same guard pattern as the other loaders, this time for trivia.
        /// </summary>
        private void LoadTrivia()
        {
            if (_isTriviaInitializing) return;

            if (_isTriviaInitialized) { if (OnLoadTriviaCompleted != null) OnLoadTriviaCompleted(); }
            else
            {
                _isTriviaInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadTrivia());
            }
        }
        #endregion

        #region Load Characters
        /// <summary>
        /// Same guard pattern as the other loaders. DoLoadCharacters fills both the main and the
        /// found character stores.
        /// </summary>
        private void LoadCharacters()
        {
            if (_isCharactersInitializing) return;

            if (_isCharactersInitialized) { if (OnLoadCharactersCompleted != null) OnLoadCharactersCompleted(); }
            else
            {
                _isCharactersInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadCharacters());
            }
        }
        #endregion

        #region Load Nilai Akhlak
        /// <summary>
        /// Same guard pattern as the other loaders, for the Islamic encyclopedia entries.
        /// </summary>
        private void LoadIslamicEncyclopedias()
        {
            if (_isIslamicEncyclopediasInitializing) return;

            if (_isIslamicEncyclopediasInitialized) { if (OnLoadIslamicEncyclopediasCompleted != null) OnLoadIslamicEncyclopediasCompleted(); }
            else
            {
                _isIslamicEncyclopediasInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadIslamicEncyclopedias());
            }
        }
        #endregion

        #region Additional Requirement Load Mini Game Quiz
        /// <summary>
        /// LoadQuiz is the only loader that decides it is done by checking the data itself, _quiz,
        /// rather than an Initialized flag.
        /// </summary>
        void LoadQuiz()
        {
            if (_isQuizInitializing) return;

            if (_quiz != null) { if (OnLoadQuizCompleted != null) OnLoadQuizCompleted(); }
            else
            {
                _isQuizInitializing = true;
                _isLoadingContent = true;
                StartCoroutine(DoLoadMiniGameQuiz());
            }
        }
        #endregion

        #region Additional Requirement Load Season Asset Bundle

        /// <summary>
        /// Unlike the other loaders, this one has no early completion once loaded. Each call that
        /// finds no run in progress starts another DoLoadSeasonAssetBundle.
        /// </summary>
        public void LoadSeasonAssetBundle()
        {
            if (_isSeasonAssetBundleInitializing) return;
            _isLoadingContent = true;
            StartCoroutine(DoLoadSeasonAssetBundle());
        }

        #endregion

        #region Load Rooms
        /// <summary>
        /// Online episodes fetch their rooms with a GetRoomsRequest and answer asynchronously
        /// through OnSuccess or OnFailed. Offline episodes get an empty array synchronously, before
        /// this method returns.
        /// </summary>
        public void LoadRoom(EpisodeData episode, UnityAction<RoomData[]> OnSuccess, UnityAction OnFailed)
        {
            if (episode.Online)
            {
                GetRoomsRequest request = new GetRoomsRequest();
                request.OnGetRoomsRequestCompleted = (result =>
                {
                    // An ErrorCode of 0 is the only case treated as success. Any other value calls
                    // OnFailed and discards the response rooms.
                    if (result.ErrorCode == 0)
                    {
                        RoomData[] rooms = new RoomData[result.Rooms.Length];
                        for (int i = 0; i < result.Rooms.Length; i++)
                        {
                            rooms[i] = new RoomData();
                            // The server's ClientId becomes the room's Id, so rooms are keyed by
                            // the client-side identifier, not by a server record id.
                            rooms[i].Id = result.Rooms[i].ClientId;
                            rooms[i].Online = result.Rooms[i].Online;
                            rooms[i].MainAssetBundleVersion = result.Rooms[i].MainAssetBundleVersion;
                        }

                        if (OnSuccess != null) OnSuccess(rooms);
                    }
                    else { if (OnFailed != null) OnFailed(); }
                });
                // The completion callback is attached before SendRequest, so a response is never
                // delivered without a handler. The episode's room id list is passed as the request
                // argument.
                request.SendRequest(episode.Rooms);
            }
            else
            {
                RoomData[] rooms = new RoomData[0];
                if (OnSuccess != null) OnSuccess(rooms);
            }
        }
        #endregion
        #endregion

        #region Add Data Wrapper
        #region Add Season
        /// <summary>
        /// AddSeason ignores a null season and any id already present, so the first season added
        /// under an id stays and the list and dictionary remain in step.
        /// </summary>
        private void AddSeason(SeasonData data, string id)
        {
            if (data == null) return;
            if (_seasonDict.ContainsKey(id)) return;
            _seasons.Add(data);
            _seasonDict.Add(id, data);
        }
        #endregion

        #region Add Arc
        /// <summary>
        /// AddArc registers an arc under a season and numbers it. It ignores null and duplicate
        /// ids, and a duplicate keeps its old numbers. The arc is numbered one past the season's
        /// current arc count, and its episodes continue the season-wide episode count.
        /// </summary>
        public void AddArc(string seasonId, ArcData data, string id)
        {
            if (data == null) return;
            if (_arcDict.ContainsKey(id)) return;
            // GetLastArcNumber also creates the season's list in _seasonArcDict if missing. The
            // later _seasonArcDict[seasonId].Add relies on that, since it would throw
            // KeyNotFoundException for an unseen season id.
            data.Number = GetLastArcNumber(seasonId) + 1;
            var lastEpisodeNumber = GetLastEpisodeNumber(seasonId);
            // Example: the season holds arcs with 3 and 4 episodes, so lastEpisodeNumber starts at
            // 7 and a new arc's three episodes become 8, 9 and 10.
            for (int i = 0; i < data.Episodes.Count; i++)
            {
                lastEpisodeNumber++;
                data.Episodes[i].EpisodeNumber = lastEpisodeNumber;
            }
            _arcs.Add(data);
            _arcDict.Add(id, data);
            _seasonArcDict[seasonId].Add(data);
        }
        #endregion

        #region Add Mini Game
        /// <summary>
        /// AddMiniGame registers a mini game under id, first id wins, and records its scene when it
        /// is offline.
        /// </summary>
        public void AddMiniGame(MiniGameData data, string id)
        {
            // The scene is recorded before the duplicate check, so an offline mini game whose id
            // is already stored still contributes its SceneName to OfflineMiniGameScenes.
            if (!data.Online)
                _offlineMiniGameScenes.Add(data.SceneName);

            if (data == null) return;
            if (_miniGameDict.ContainsKey(id)) return;
            _miniGames.Add(data);
            _miniGameDict.Add(id, data);
        }
        #endregion

        #region Add Comic
        /// <summary>
        /// AddComic and the Add methods that follow share one rule: a null item or an id already in
        /// the dictionary is ignored, otherwise the item is appended to the list and keyed in the
        /// dictionary.
        /// </summary>
        private void AddComic(ComicData data, string id)
        {
            if (data == null) return;
            if (_comicDict.ContainsKey(id)) return;
            _comics.Add(data);
            _comicDict.Add(id, data);
        }
        #endregion

        #region Add Character
        /// <summary>
        /// Adds to the main character store only. AddFoundCharacter keeps a separate list and
        /// dictionary.
        /// </summary>
        private void AddCharacter(CharacterData data, string id)
        {
            if (data == null) return;
            if (_characterDict.ContainsKey(id)) return;
            _characters.Add(data);
            _characterDict.Add(id, data);
        }
        #endregion

        #region Add Found Character
        /// <summary>
        /// Uses _foundCharacterDict for its duplicate check, so a character already in the main
        /// store can still be added here.
        /// </summary>
        private void AddFoundCharacter(CharacterData data, string id)
        {
            if (data == null) return;
            if (_foundCharacterDict.ContainsKey(id)) return;
            _foundCharacters.Add(data);
            _foundCharacterDict.Add(id, data);
        }
        #endregion

        #region Add Trivium
        /// <summary>
        /// Keeps _trivia and _triviaDict in step. The first trivium added under an id stays.
        /// </summary>
        private void AddTrivium(TriviaData data, string id)
        {
            if (data == null) return;
            if (_triviaDict.ContainsKey(id)) return;
            _trivia.Add(data);
            _triviaDict.Add(id, data);
        }
        #endregion

        #region Add KartuKebaikan
        /// <summary>
        /// Keeps _kartuKebaikans and _kartuKebaikanDict in step. The first card added under an id
        /// stays.
        /// </summary>
        private void AddKartuKebaikan(KartuKebaikanData data, string id)
        {
            if (data == null) return;
            if (_kartuKebaikanDict.ContainsKey(id)) return;
            _kartuKebaikans.Add(data);
            _kartuKebaikanDict.Add(id, data);
        }
        #endregion

        #region Add IslamicEncyclopedia
        /// <summary>
        /// Keeps _islamicEncyclopedias and _islamciEncyclopediaDict in step. The first entry added
        /// under an id stays.
        /// </summary>
        private void AddIslamicEncyclopedia(IslamicEncyclopediaData data, string id)
        {
            if (data == null) return;
            if (_islamciEncyclopediaDict.ContainsKey(id)) return;
            _islamicEncyclopedias.Add(data);
            _islamciEncyclopediaDict.Add(id, data);
        }
        #endregion

        #region Replace Id To MongoId
        /// <summary>
        /// Each ReplaceIdToMongoId helper moves a dictionary entry from its Id key to its MongoId
        /// key and does nothing if the Id key is absent. When Id equals MongoId the entry is
        /// removed and re-added under the same key. If a different entry already uses the MongoId
        /// key, Dictionary.Add throws ArgumentException.
        /// </summary>
        private void ReplaceIdToMongoIdSeason(SeasonData data)
        {
            if (_seasonDict.ContainsKey(data.Id))
            {
                _seasonDict.Remove(data.Id);
                _seasonDict.Add(data.MongoId, data);
            }
        }
        /// <summary>
        /// Re-keys only _arcDict. The arc's place in _arcs and in its season's _seasonArcDict list
        /// is unchanged.
        /// </summary>
        private void ReplaceIdToMongoIdArc(ArcData data)
        {
            if (_arcDict.ContainsKey(data.Id))
            {
                _arcDict.Remove(data.Id);
                _arcDict.Add(data.MongoId, data);
            }
        }
        /// <summary>
        /// Re-keys only _miniGameDict. GetMiniGame(string) then needs the MongoId, while
        /// GetMiniGameById still scans by Id.
        /// </summary>
        private void ReplaceIdToMongoIdMiniGame(MiniGameData data)
        {
            if (_miniGameDict.ContainsKey(data.Id))
            {
                _miniGameDict.Remove(data.Id);
                _miniGameDict.Add(data.MongoId, data);
            }
        }
        private void ReplaceIdToMongoIdComic(ComicData data)
        {
            if (_comicDict.ContainsKey(data.Id))
            {
                _comicDict.Remove(data.Id);
                _comicDict.Add(data.MongoId, data);
            }
        }
        /// <summary>
        /// The character and found-character helpers each check only their own dictionary, which is
        /// why DoLoadCharacters calls both.
        /// </summary>
        private void ReplaceIdToMongoIdCharacter(CharacterData data)
        {
            if (_characterDict.ContainsKey(data.Id))
            {
                _characterDict.Remove(data.Id);
                _characterDict.Add(data.MongoId, data);
            }
        }
        private void ReplaceIdToMongoIdFoundCharacter(CharacterData data)
        {
            if (_foundCharacterDict.ContainsKey(data.Id))
            {
                _foundCharacterDict.Remove(data.Id);
                _foundCharacterDict.Add(data.MongoId, data);
            }
        }
        private void ReplaceIdToMongoIdTrivium(TriviaData data)
        {
            if (_triviaDict.ContainsKey(data.Id))
            {
                _triviaDict.Remove(data.Id);
                _triviaDict.Add(data.MongoId, data);
            }
        }
        /// <summary>
        /// Despite the Found in its name, this re-keys the kartu kebaikan dictionary.
        /// </summary>
        private void ReplaceIdToMongoIdFoundKartuKebaikan(KartuKebaikanData data)
        {
            if (_kartuKebaikanDict.ContainsKey(data.Id))
            {
                _kartuKebaikanDict.Remove(data.Id);
                _kartuKebaikanDict.Add(data.MongoId, data);
            }
        }
        private void ReplaceIdToMongoIdIslamicEncyclopedia(IslamicEncyclopediaData data)
        {
            if(_islamciEncyclopediaDict.ContainsKey(data.Id))
            {
                _islamciEncyclopediaDict.Remove(data.Id);
                _islamciEncyclopediaDict.Add(data.MongoId, data);
            }
        }
        #endregion
        #region Change MiniGame Title
        void ChangeMiniGameTitleName()
        {
        }
        #endregion
        #endregion

        #region Helper

        #region GetLastNumber
        /// <summary>
        /// Returns how many arcs the season already has, which AddArc uses as the previous arc
        /// number. As a side effect, it registers an empty list for an unseen season id.
        /// </summary>
        int GetLastArcNumber(string seasonId)
        {
            if (!_seasonArcDict.ContainsKey(seasonId))
                _seasonArcDict.Add(seasonId, new List<ArcData>());
            return _seasonArcDict[seasonId].Count;
        }
        /// <summary>
        /// Sums the episode counts of every arc already under the season. Example: arcs with 3 and
        /// 4 episodes give 7. An unseen season gives 0 and gets an empty list registered.
        /// </summary>
        int GetLastEpisodeNumber(string seasonId)
        {
            if (!_seasonArcDict.ContainsKey(seasonId))
                _seasonArcDict.Add(seasonId, new List<ArcData>());

            var arcs = _seasonArcDict[seasonId];
            var lastEpisodeNumber = 0;
            for (int arcIndex = 0; arcIndex < arcs.Count; arcIndex++)
            {
                lastEpisodeNumber += arcs[arcIndex].Episodes.Count;
            }
            return lastEpisodeNumber ;
        }
        #endregion
        #endregion DO LOAD FUNCTION

        #region Do Load Coroutine
        #region Do Load Commons
        /// <summary>
        /// Yields one frame before finishing, so completion is always reported on a later frame,
        /// never synchronously from the StartCoroutine call in LoadCommons.
        /// </summary>
        IEnumerator DoLoadCommons()
        {
            var isSuccess = true;

            yield return null;

            // The flags are cleared before callbacks run, so a handler that calls LoadCommons
            // again hits the initialized branch instead of the running guard.
            _isLoadingContent = false;
            _isCommonsInitializing = false;
            if (isSuccess)
            {
                _isCommonsInitialized = true;
                if (OnLoadCommonsCompleted != null) OnLoadCommonsCompleted();
            }
            else { if (OnLoadCommonsFailed != null) OnLoadCommonsFailed(); }
        }
        #endregion

        #region Do Load Seasons
        /// <summary>
        /// DoLoadSeasons builds or re-keys one SeasonData per marketing season, reporting progress
        /// as completed over 1 + season count. Example: 3 seasons report 0, then 0.25, 0.5, 0.75
        /// and 1.0, one step per frame.
        /// </summary>
        public IEnumerator DoLoadSeasons()
        {
            Debug.LogWarning("LOADING SEASONS");
            #region Season From Assets
            if (OnLoadSeasonsProgressUpdated != null) OnLoadSeasonsProgressUpdated(0f);
            var isSuccess = true;

            yield return null;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.Seasons.Length;
                if (OnLoadSeasonsProgressUpdated != null) OnLoadSeasonsProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.Seasons.Length; i++)
                {
                    string seasonId = _contentData.Seasons[i].Id;
                    // A season already known under this id keeps its object and is re-keyed, and
                    // an unknown one is created. In both cases the marketing season id becomes the
                    // MongoId.
                    SeasonData season = GetSeasons(seasonId);
                    if (season != null)
                    {
                        season.MongoId = _contentData.Seasons[i].Id;
                        ReplaceIdToMongoIdSeason(season);
                    }
                    else
                    {
                        // The marketing id is passed as both ids, with the season's name and its
                        // array of arc ids. Those arc ids are what GetSeasonOfArc and GetArcs
                        // later match against.
                        season = new SeasonData(_contentData.Seasons[i].Id,
                                                _contentData.Seasons[i].Id,
                                                _contentData.Seasons[i].Name,
                                                _contentData.Seasons[i].Arcs,
                                                1,
                                                false,
                                                true);
                        AddSeason(season, season.MongoId);
                    }
                    completedTask++;
                    if (OnLoadSeasonsProgressUpdated != null) OnLoadSeasonsProgressUpdated(completedTask / totalTask);
                    // Yielding after each season spreads the work over frames so a long season
                    // list does not stall a single frame.
                    yield return null;
                }
                _isLoadingContent = false;
                _isSeasonsInitializing = false;
                if (isSuccess)
                {
                    _isSeasonsInitialized = true;
                    if (OnLoadSeasonsCompleted != null) OnLoadSeasonsCompleted();
                }
                else { if (OnLoadSeasonsFailed != null) OnLoadSeasonsFailed(); }
            }
            else
            {
                _isLoadingContent = false;
                _isSeasonsInitializing = false;
                if (OnLoadSeasonsFailed != null) OnLoadSeasonsFailed();
            }
            #endregion
        }
        #endregion

        #region Do Load Arcs
        /// <summary>
        /// DoLoadArcs runs eight dependency loaders in a fixed order, waiting for each through
        /// OnLoadArcDependenciesCompleted or OnLoadArcDependenciesFailed. If all succeed, it builds
        /// arcs and episodes from the marketing arcs and then stamps season, arc and episode
        /// positions onto the referenced content.
        /// </summary>
        public IEnumerator DoLoadArcs()
        {
            #region Wait Until Commons And Any Dependecies Complete Loaded
            // Success starts true and is only ever set false by OnLoadArcDependenciesFailed, so
            // one failed stage is enough to end the whole load as failed.
            _isLoadArcDependenciesSuccess = true;

            _completedLoadArcTask = 0;
            if (OnLoadArcsProgressUpdated != null) OnLoadArcsProgressUpdated(0);

            //used as goto
            for (int i = 0; i < 1; i++)
            {
                // The single-pass for loop around this block acts as a jump target: break skips
                // every remaining stage once one fails. The handlers are added before LoadCommons,
                // so they run even when it reports completion synchronously.
                OnLoadCommonsCompleted += OnLoadArcDependenciesCompleted;
                OnLoadCommonsFailed += OnLoadArcDependenciesFailed;

                // The commons stage does not copy a progress delegate, so
                // CurrentLoadedDependenciesProgressUpdatedCallback keeps whatever value it held
                // before.
                CurrentLoadedDependenciesCompletedCallback = OnLoadCommonsCompleted;
                CurrentLoadedDependenciesFailedCallback = OnLoadCommonsFailed;

                // The completion flag is reset before each load call, never after, because a
                // loader that is already initialized sets it back to true inside the call itself.
                _isLoadArcDependenciesCompleted = false;
                LoadCommons();
                // Polling once per frame keeps the wait non-blocking. The loop ends only when the
                // stage's completed or failed handler sets the flag.
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                // Mini games are loaded before the arc build, because episodes attach their mini
                // games through GetMiniGame and log an error for any id not yet loaded.
                OnLoadMiniGamesCompleted += OnLoadArcDependenciesCompleted;
                OnLoadMiniGamesProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadMiniGamesFailed += OnLoadArcDependenciesFailed;

                // From this stage on, the stage's progress delegate is also copied, so
                // OnLoadArcDependenciesProgressUpdated turns its fraction into overall arc
                // progress.
                CurrentLoadedDependenciesCompletedCallback = OnLoadMiniGamesCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadMiniGamesProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadMiniGamesFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadMiniGames();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                // The comics stage relies on DoLoadComics ending with OnLoadComicsCompleted or
                // OnLoadComicsFailed to end this wait.
                OnLoadComicsCompleted += OnLoadArcDependenciesCompleted;
                OnLoadComicProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadComicsFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadComicsCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadComicProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadComicsFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadComics();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                // Kartu kebaikan, characters, encyclopedias and trivia must all be loaded before
                // the numbering pass below, which looks each of them up by id.
                OnLoadKartuKebaikansCompleted += OnLoadArcDependenciesCompleted;
                OnLoadKartuKebaikansProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadKartuKebaikansFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadKartuKebaikansCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadKartuKebaikansProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadKartuKebaikansFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadKartuKebaikans();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                OnLoadCharactersCompleted += OnLoadArcDependenciesCompleted;
                OnLoadCharactersProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadCharactersFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadCharactersCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadCharactersProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadCharactersFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadCharacters();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                OnLoadIslamicEncyclopediasCompleted += OnLoadArcDependenciesCompleted;
                OnLoadIslamicEncyclopediasProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadIslamicEncyclopediasFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadIslamicEncyclopediasCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadIslamicEncyclopediasProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadIslamicEncyclopediasFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadIslamicEncyclopedias();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                OnLoadTriviaCompleted += OnLoadArcDependenciesCompleted;
                OnLoadTriviaProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadTriviaFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadTriviaCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadTriviaProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadTriviaFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadTrivia();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                // Seasons come last. The arc build resolves each arc's season through
                // GetSeasonOfArc, which searches _seasons.
                OnLoadSeasonsCompleted += OnLoadArcDependenciesCompleted;
                OnLoadSeasonsProgressUpdated += OnLoadArcDependenciesProgressUpdated;
                OnLoadSeasonsFailed += OnLoadArcDependenciesFailed;

                CurrentLoadedDependenciesCompletedCallback = OnLoadSeasonsCompleted;
                CurrentLoadedDependenciesProgressUpdatedCallback = OnLoadSeasonsProgressUpdated;
                CurrentLoadedDependenciesFailedCallback = OnLoadSeasonsFailed;

                _isLoadArcDependenciesCompleted = false;
                LoadSeasons();
                while (!_isLoadArcDependenciesCompleted)
                {
                    yield return null;
                }
                if (!_isLoadArcDependenciesSuccess) break;

                //complete dependencies
                yield return null;
            }
            #endregion

            #region Season And Arc From Loaded Game Content
            // The arc build runs only if every stage succeeded. On failure, it and the numbering
            // pass are skipped, and the method falls through to report failure.
            if (_isLoadArcDependenciesSuccess)
            {
                // totalTask ends as 1 plus the total episode count across all marketing arcs.
                // Example: two arcs with 4 and 3 episodes give 8.
                float completedTask = 1;
                float totalTask = 1;
                for (int i = 0; i < _contentData.Arcs.Length; i++)
                {
                    for (int j = 0; j < _contentData.Arcs[i].Episodes.Length; j++)
                    {
                        totalTask++;
                    }
                }
                List<ArcData> aux_arcs = new List<ArcData>();
                for (int i = 0; i < _contentData.Arcs.Length; i++)
                {
                    string arcId = _contentData.Arcs[i].Id;
                    // An arc already in _arcDict under this id is reused and re-keyed. Otherwise a
                    // new arc is built with its evaluation questions and a UI bundle version of 1.
                    ArcData arc = GetArc(arcId);
                    if (arc == null)
                    {
                        // Each marketing evaluation becomes an EvaluationData with its id,
                        // question, answer options and answer, in the same order.
                        EvaluationData[] questions = new EvaluationData[_contentData.Arcs[i].Evaluations.Length];
                        for (int j = 0; j < questions.Length; j++)
                        {
                            questions[j] = new EvaluationData(
                                _contentData.Arcs[i].Evaluations[j].Id,
                                _contentData.Arcs[i].Evaluations[j].Question,
                                _contentData.Arcs[i].Evaluations[j].Answers,
                                _contentData.Arcs[i].Evaluations[j].Answer);
                        }
                        arc = new ArcData();
                        arc.Id = _contentData.Arcs[i].Id;
                        arc.MongoId = _contentData.Arcs[i].Id;
                        arc.Title = _contentData.Arcs[i].Name;
                        arc.Kode = _contentData.Arcs[i].Kode;
                        arc.UIAssetBundleVersion = 1;
                        arc.EvaluationQuestions = questions;
                    }
                    else
                    {
                        arc.Id = _contentData.Arcs[i].Id;
                        arc.MongoId = _contentData.Arcs[i].Id;
                        ReplaceIdToMongoIdArc(arc);
                    }

                    // An arc whose id is not listed in any season's Arcs array is never added, so
                    // GetArc cannot find it and its episodes are not registered.
                    var season = GetSeasonOfArc(arc.MongoId);
                    if (season != null)
                    {
                        // New episodes continue the season-wide count. For a new arc, AddArc below
                        // renumbers every episode anyway. For an arc already stored, AddArc
                        // returns at its duplicate check, so the numbers set here are the ones
                        // kept.
                        var lastEpisodeNumber = GetLastEpisodeNumber(season.MongoId) + 1;
                        for (int j = 0; j < _contentData.Arcs[i].Episodes.Length; j++)
                        {
                            string episodeId = _contentData.Arcs[i].Episodes[j].Id;
                            // An episode already on the arc is reused and only its arc ids are
                            // refreshed. A missing one is created offline with bundle versions of
                            // 1 and the marketing scene names.
                            EpisodeData episode = arc.GetEpisode(episodeId);
                            if (episode == null)
                            {
                                episode = new EpisodeData();
                                episode.ArcId = arc.Id;
                                episode.ArcMongoId = arc.MongoId;
                                episode.EpisodeNumber = lastEpisodeNumber;
                                episode.EpisodeId = _contentData.Arcs[i].Episodes[j].Id;
                                episode.Title = _contentData.Arcs[i].Episodes[j].Name;
                                episode.AdditionalTrophyType = _contentData.Arcs[i].Episodes[j].AdditionalTrophyType;
                                episode.Online = false;
                                episode.MainAssetBundleVersion = 1;
                                episode.SceneAssetBundleVersion = 1;
                                episode.SceneNames = _contentData.Arcs[i].Episodes[j].Scenes;
                                arc.Episodes.Add(episode);
                                lastEpisodeNumber++;
                            }
                            else
                            {
                                episode.ArcId = arc.Id;
                                episode.ArcMongoId = arc.MongoId;
                            }

                            // Content references are overwritten from the marketing episode for
                            // both new and reused episodes, so marketing data decides what each
                            // episode links to.
                            episode.MiniGames = _contentData.Arcs[i].Episodes[j].MiniGameIds;
                            episode.Comic = _contentData.Arcs[i].Episodes[j].ComicId;
                            episode.Trivium = _contentData.Arcs[i].Episodes[j].TriviumId;
                            episode.IslamicEncyclopedias = _contentData.Arcs[i].Episodes[j].IslamicEncyclopediaIds;
                            episode.KartuKebaikan = _contentData.Arcs[i].Episodes[j].KartuKebaikanId;
                            episode.FoundCharacters = _contentData.Arcs[i].Episodes[j].CharacterIds;

                            // Each mini game id is resolved against the store filled by the mini
                            // games stage. Unresolved ids are logged and left off the episode.
                            for (int m = 0; m < episode.MiniGames.Length; m++)
                            {
                                var miniGame = GetMiniGame(episode.MiniGames[m]);
                                if (miniGame != null)
                                {
                                    episode.AddMiniGame(miniGame);
                                }
                                else
                                {
                                    Debug.LogErrorFormat("Failed Assigned Mini Game : {0}, On Episode : {1}, mini game not found", episode.MiniGames[m], episode.EpisodeId);
                                }
                            }

                            completedTask++;
                        }
                        // The arc is registered under its MongoId, which is also the key
                        // ReplaceIdToMongoIdArc used for an existing arc.
                        AddArc(season.MongoId, arc, arc.MongoId);
                    }
                }
                // This step counts as one more stage on top of the eight dependency stages, before
                // the numbering pass begins.
                _completedLoadArcTask++;
                if (OnLoadArcsProgressUpdated != null) { Debug.LogFormat("completed : {0}, total : {1}", _completedLoadArcTask, _totalLoadArcTask); OnLoadArcsProgressUpdated(_completedLoadArcTask / _totalLoadArcTask); }

                #region Check If Mini Game is Assigned to Episode
                #region Calculate Other Content
                //Calculate Other Content
                for (int seasonIndex = 0; seasonIndex < _seasons.Count; seasonIndex++)
                {
                    // The second pass walks seasons in list order. episodeIndex runs across all
                    // arcs of a season and resets only per season, so EpisodeNumber is a 1-based
                    // position within the season. Example: arcs A with 3 episodes and B with 2
                    // give B's second episode ArcNumber 2 and EpisodeNumber 5.
                    var season = _seasons[seasonIndex];
                    var episodeIndex = 0;
                    for (int arcIndex = 0; arcIndex < season.Arcs.Length; arcIndex++)
                    {
                        // arcIndex comes from the season's Arcs array, so an id with no loaded arc
                        // still takes up an arc number but adds no episodes to the count.
                        var arc = GetArc(season.Arcs[arcIndex]);
                        if (arc != null)
                        {
                            for (int epsiodeIndex = 0; epsiodeIndex < arc.Episodes.Count; epsiodeIndex++)
                            {
                                var episode = arc.Episodes[epsiodeIndex];
                                episode.SeasonTitle = season.Title;
                                for (int miniGameIndex = 0; episode.MiniGames != null && miniGameIndex < episode.MiniGames.Length; miniGameIndex++)
                                {
                                    var miniGame = GetMiniGame(episode.MiniGames[miniGameIndex]);
                                    if (miniGame != null)
                                    {
                                        // Only a mini game whose ArcNumber is still -1 is stamped,
                                        // so a mini game used by several episodes keeps the season
                                        // and arc of the first one reached.
                                        if (miniGame.ArcNumber == -1)
                                        {
                                            miniGame.SeasonTitle = season.Title;
                                            miniGame.ArcNumber = arcIndex + 1;
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Failed Assigned Mini Game arc number : {0}, data not found", episode.MiniGames[miniGameIndex]);
                                    }
                                }

                                for (int islamicEncyclopediaIndex = 0; episode.IslamicEncyclopedias != null && islamicEncyclopediaIndex < episode.IslamicEncyclopedias.Length; islamicEncyclopediaIndex++)
                                {
                                    var islamicEncyclopedia = GetIslamicEncyclopedia(episode.IslamicEncyclopedias[islamicEncyclopediaIndex]);
                                    if (islamicEncyclopedia != null)
                                    {
                                        // Encyclopedias are stamped on every match, so the last
                                        // episode that references one sets its numbers. Only
                                        // encyclopedias also get a SeasonNumber, which is 1-based.
                                        islamicEncyclopedia.ArcMongoId = arc.MongoId;
                                        islamicEncyclopedia.SeasonTitle = season.Title;
                                        islamicEncyclopedia.SeasonNumber = seasonIndex + 1;
                                        islamicEncyclopedia.ArcNumber = arcIndex + 1;
                                        islamicEncyclopedia.EpisodeNumber = episodeIndex + 1;
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Failed Assigned Islamic Encyclopedia arc and episode number : {0}, On Episode : {1}, data not found", episode.IslamicEncyclopedias[islamicEncyclopediaIndex], episode.Id);
                                    }
                                }

                                //kartu kebaikan
                                if (!String.IsNullOrEmpty(episode.KartuKebaikan))
                                {
                                    // Empty or null ids are skipped before lookup, so episodes
                                    // without a card add no log entries.
                                    var kartuKebaikan = GetKartuKebaikan(episode.KartuKebaikan);
                                    if (kartuKebaikan != null)
                                    {
                                        kartuKebaikan.ArcMongoId = arc.MongoId;
                                        kartuKebaikan.SeasonTitle = season.Title;
                                        kartuKebaikan.ArcNumber = arcIndex + 1;
                                        kartuKebaikan.EpisodeNumber = episodeIndex + 1;
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Failed Assigned kartu kebaikan arc and episode number : {0}, On Episode : {1}, data not found", episode.KartuKebaikan, episode.Id);
                                    }
                                }

                                //comic
                                if (!string.IsNullOrEmpty(episode.Comic))
                                {
                                    // A comic is stamped with the arc and episode position of the
                                    // last episode in walk order that references it.
                                    var comic = GetComic(episode.Comic);
                                    if (comic != null)
                                    {
                                        comic.ArcMongoId = arc.MongoId;
                                        comic.SeasonTitle = season.Title;
                                        comic.ArcNumber = arcIndex + 1;
                                        comic.EpisodeNumber = episodeIndex + 1;
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Failed Assigned Comic arc and episode number : {0}, On Episode : {1}, data not found", episode.Comic, episode.Id);
                                    }
                                }

                                //found character
                                if (episode.FoundCharacters != null)
                                {
                                    for (int characterIndex = 0; characterIndex < episode.FoundCharacters.Length; characterIndex++)
                                    {
                                        // Each found character gets the referencing episode's Id,
                                        // not its EpisodeId, and its numbers. A character found in
                                        // several episodes ends with the last one.
                                        var character = GetCharacter(episode.FoundCharacters[characterIndex]);
                                        if (character != null)
                                        {
                                            character.ArcMongoId = arc.MongoId;
                                            character.EpisodeId = episode.Id;
                                            character.SeasonTitle = season.Title;
                                            character.ArcNumber = arcIndex + 1;
                                            character.EpisodeNumber = episodeIndex + 1;
                                        }
                                        else
                                        {
                                            Debug.LogErrorFormat("Failed Assigned found character arc and episode number : {0}, On Episode : {1}, data not found", episode.FoundCharacters[characterIndex], episode.Id);
                                        }
                                    }
                                }

                                //trivium
                                if (!String.IsNullOrEmpty(episode.Trivium))
                                {
                                    // A trivium is stamped like a comic, with the position of the
                                    // last referencing episode.
                                    var trivium = GetTrivium(episode.Trivium);
                                    if (trivium != null)
                                    {
                                        trivium.ArcMongoId = arc.MongoId;
                                        trivium.SeasonTitle = season.Title;
                                        trivium.ArcNumber = arcIndex + 1;
                                        trivium.EpisodeNumber = episodeIndex + 1;
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Failed Assigned trivium arc and episode number : {0}, On Episode : {1}, data not found", episode.Trivium, episode.Id);
                                    }
                                }

                                // This counter advances only for episodes of arcs that resolved,
                                // which keeps the numbers contiguous within the season.
                                episodeIndex++;
                            }
                        }
                    }
                }
                #endregion
                #endregion
            }
            #endregion

            // Flags are cleared before the callbacks run. On failure, _isArcsInitialized stays
            // false, so the next LoadArcs retries, while stages that already succeeded complete at
            // once from their own Initialized flags.
            _isLoadingContent = false;
            _isArcsInitializing = false;

            if (_isLoadArcDependenciesSuccess)
            {
                _isArcsInitialized = true;
                if (OnLoadArcsCompleted != null) OnLoadArcsCompleted();
            }
            else { if (OnLoadArcsFailed != null) OnLoadArcsFailed(); }
        }
        #endregion

        #region Do Load MiniGames
        /// <summary>
        /// DoLoadMiniGames creates or re-keys one MiniGameData per marketing mini game, reporting
        /// progress as completed over 1 + count. With an empty list it has no yield, so it
        /// completes inside the StartCoroutine call.
        /// </summary>
        public IEnumerator DoLoadMiniGames()
        {
            if (OnLoadMiniGamesProgressUpdated != null) OnLoadMiniGamesProgressUpdated(0);
            bool isSuccess = true;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.MiniGames.Length;
                if (OnLoadMiniGamesProgressUpdated != null) OnLoadMiniGamesProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.MiniGames.Length; i++)
                {
                    string miniGameId = _contentData.MiniGames[i].Id;
                    // An existing entry is looked up by dictionary key and re-keyed to its
                    // MongoId. A new one is created offline with empty identifiers and every
                    // bundle version set to 1.
                    MiniGameData miniGame = GetMiniGame(miniGameId);
                    if (miniGame == null)
                    {
                        miniGame = new MiniGameData();
                        miniGame.Id = _contentData.MiniGames[i].Id;
                        miniGame.MongoId = _contentData.MiniGames[i].Id;
                        miniGame.Title = _contentData.MiniGames[i].Name;
                        miniGame.SceneName = _contentData.MiniGames[i].SceneName;
                        miniGame.MainIdentifier = string.Empty;
                        miniGame.ConfigurationIdentifier = string.Empty;
                        miniGame.MainAssetBundleVersion = 1;
                        miniGame.SceneAssetBundleVersion = 1;
                        miniGame.UIAssetBundleVersion = 1;
                        miniGame.ConfigurationAssetBundleVersion = 1;
                        miniGame.Categories = _contentData.MiniGames[i].Categories;
                        miniGame.Online = false;
                        // Because Online is false here, AddMiniGame also records the mini game's
                        // SceneName in OfflineMiniGameScenes.
                        AddMiniGame(miniGame, miniGame.MongoId);
                    }
                    else
                    {
                        miniGame.MongoId = _contentData.MiniGames[i].Id;
                        ReplaceIdToMongoIdMiniGame(miniGame);
                    }
                    completedTask++;
                    if (OnLoadMiniGamesProgressUpdated != null) OnLoadMiniGamesProgressUpdated(completedTask / totalTask);
                    yield return null;
                }

                _isLoadingContent = false;
                // Initialized is set before the callback, so a handler that calls LoadMiniGames
                // gets the immediate-completion branch.
                _isMiniGamesInitialized = true;
                _isMiniGamesInitializing = false;
                if (OnLoadMiniGamesCompleted != null) OnLoadMiniGamesCompleted();
            }
            else
            {
                _isLoadingContent = false;
                _isMiniGamesInitializing = false;
                if (OnLoadMiniGamesFailed != null) OnLoadMiniGamesFailed();
            }
        }
        #endregion

        #region Do Load Comics
        /// <summary>
        /// DoLoadComics creates or re-keys one ComicData per marketing comic, with its quiz
        /// questions, inside a single-pass loop. It yields once per comic and decides success from
        /// _isLoadComicDependenciesSucces.
        /// </summary>
        public IEnumerator DoLoadComics()
        {
            _completedLoadComicTask = 0;
            if (OnLoadComicProgressUpdated != null) OnLoadComicProgressUpdated(0);

            _isLoadComicDependenciesSucces = true;

            //used as goto
            bool isCompleted = false;
            bool isSuccess = true;
            for (int i = 0; i < 1; i++)
            {

                #region Commons : Comics Progress
                #region Get All Possible Comic Progress Item Id
                float completedTask = 1;
                float totalTask = 1;
                if (OnLoadComicProgressUpdated != null) OnLoadComicProgressUpdated(completedTask / totalTask);
                for (int comicIndex = 0; comicIndex < _contentData.Comics.Length; comicIndex++)
                {
                    string comicId = _contentData.Comics[comicIndex].Id;
                    ComicData comic = GetComic(comicId);
                    // New comics are offline, not bonus, with every bundle version at 1. Their
                    // quiz array is sized to match the marketing comic's question list, keeping
                    // indexes aligned for LoadQuizComicIcon.
                    if (comic == null)
                    {
                        comic = new ComicData();
                        comic.Id = _contentData.Comics[comicIndex].Id;
                        comic.MongoId = _contentData.Comics[comicIndex].Id;
                        comic.Title = _contentData.Comics[comicIndex].Name;
                        comic.Online = false;
                        comic.Bonus = false;
                        comic.MainAssetBundleVersion = 1;
                        comic.SceneAssetBundleVersion = 1;
                        comic.UIAssetBundleVersion = 1;
                        comic.ConfigurationAssetBundleVersion = 1;
                        comic.QuizQuestions = new QuizData[_contentData.Comics[comicIndex].QuizQuestions.Length];
                        for (int qi = 0; qi < comic.QuizQuestions.Length; qi++)
                        {
                            // A question with a null or empty answer list uses the constructor
                            // that takes only the answer. Otherwise the answer options are passed
                            // as well.
                            if (_contentData.Comics[comicIndex].QuizQuestions[qi].Answers == null || _contentData.Comics[comicIndex].QuizQuestions[qi].Answers.Length == 0)
                            {
                                comic.QuizQuestions[qi] = new QuizData
                                    (_contentData.Comics[comicIndex].QuizQuestions[qi].Id,
                                    _contentData.Comics[comicIndex].QuizQuestions[qi].Question,
                                    _contentData.Comics[comicIndex].QuizQuestions[qi].Answer);
                            }
                            else
                            {
                                comic.QuizQuestions[qi] = new QuizData
                                    (_contentData.Comics[comicIndex].QuizQuestions[qi].Id,
                                    _contentData.Comics[comicIndex].QuizQuestions[qi].Question,
                                    _contentData.Comics[comicIndex].QuizQuestions[qi].Answers,
                                    _contentData.Comics[comicIndex].QuizQuestions[qi].Answer);
                            }
                        }
                        AddComic(comic, comic.MongoId);
                    }
                    else
                    {
                        comic.MongoId = _contentData.Comics[comicIndex].Id;
                        ReplaceIdToMongoIdComic(comic);
                    }
                    completedTask++;
                    if (OnLoadComicProgressUpdated != null) OnLoadComicProgressUpdated(completedTask / totalTask);

                    // The yield after each comic spreads the work over frames.
                    yield return null; // force to stop, for process other task
                }
                #endregion
                #endregion
            }

            _isLoadingContent = false;
            _isComicsInitializing = false;
            if (_isLoadComicDependenciesSucces)
            {
                _isComicsInitialized = true;
                if (OnLoadComicsCompleted != null) OnLoadComicsCompleted();
            }
            else { if (OnLoadComicsFailed != null) OnLoadComicsFailed(); }
        }
        #endregion

        #region Do Load KartuKebaikans
        /// <summary>
        /// DoLoadKartuKebaikans creates or re-keys one KartuKebaikanData per marketing card,
        /// offline with bundle version 1, reporting progress as completed over 1 + count.
        /// </summary>
        public IEnumerator DoLoadKartuKebaikans()
        {
            if (OnLoadKartuKebaikansProgressUpdated != null) OnLoadKartuKebaikansProgressUpdated(0);
            bool isSuccess = true;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.KartuKebaikans.Length;
                if (OnLoadKartuKebaikansProgressUpdated != null) OnLoadKartuKebaikansProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.KartuKebaikans.Length; i++)
                {
                    string kartuKebaikanId = _contentData.KartuKebaikans[i].Id;
                    KartuKebaikanData kartuKebaikan = GetKartuKebaikan(kartuKebaikanId);
                    if (kartuKebaikan == null)
                    {
                        kartuKebaikan = new KartuKebaikanData();
                        kartuKebaikan.Id = _contentData.KartuKebaikans[i].Id;
                        kartuKebaikan.MongoId = _contentData.KartuKebaikans[i].Id;
                        kartuKebaikan.Name = _contentData.KartuKebaikans[i].Name;
                        kartuKebaikan.Online = false;
                        kartuKebaikan.MainAssetBundleVersion = 1;
                        AddKartuKebaikan(kartuKebaikan, kartuKebaikan.MongoId);
                    }
                    else
                    {
                        kartuKebaikan.MongoId = _contentData.KartuKebaikans[i].Id;
                        ReplaceIdToMongoIdFoundKartuKebaikan(kartuKebaikan);
                    }
                    completedTask++;

                    if (OnLoadKartuKebaikansProgressUpdated != null) OnLoadKartuKebaikansProgressUpdated(completedTask / totalTask);
                    yield return null;
                }
            }
            _isComicsInitializing = false;
            _isKartuKebaiakansInitializing = false;
            if (isSuccess)
            {
                // The Initialized flag is set before OnLoadKartuKebaikansCompleted, which is the
                // handler that ends DoLoadArcs's wait on this stage.
                _isKartuKebaikansInitialized = true;
                if (OnLoadKartuKebaikansCompleted != null) OnLoadKartuKebaikansCompleted();
            }
            else { if (OnLoadKartuKebaikansFailed != null) OnLoadKartuKebaikansFailed(); }
        }
        #endregion

        #region Do Load Trivia
        /// <summary>
        /// DoLoadTrivia creates or re-keys one TriviaData per marketing trivium, offline, not bonus
        /// and with bundle version 1, using the same progress scheme as the other loaders.
        /// </summary>
        public IEnumerator DoLoadTrivia()
        {
            if (OnLoadTriviaProgressUpdated != null) OnLoadTriviaProgressUpdated(0);
            bool isSuccess = true;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.Trivia.Length;
                if (OnLoadTriviaProgressUpdated != null) OnLoadTriviaProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.Trivia.Length; i++)
                {
                    string triviumId = _contentData.Trivia[i].Id;
                    TriviaData trivium = GetTrivium(triviumId);
                    if (trivium == null)
                    {
                        trivium = new TriviaData();
                        trivium.Id = _contentData.Trivia[i].Id;
                        trivium.MongoId = _contentData.Trivia[i].Id;
                        trivium.Name = _contentData.Trivia[i].Name;
                        trivium.Online = false;
                        trivium.MainAssetBundleVersion = 1;
                        trivium.Bonus = false;
                        AddTrivium(trivium, trivium.MongoId);
                    }
                    else
                    {
                        trivium.MongoId = triviumId;
                        ReplaceIdToMongoIdTrivium(trivium);
                    }
                    completedTask++;

                    if (OnLoadTriviaProgressUpdated != null) OnLoadTriviaProgressUpdated(completedTask / totalTask);
                    yield return null;
                }
            }

            _isLoadingContent = false;
            _isTriviaInitializing = false;
            if (isSuccess)
            {
                _isTriviaInitialized = true;
                if (OnLoadTriviaCompleted != null) OnLoadTriviaCompleted();
            }
            else { if (OnLoadTriviaFailed != null) OnLoadTriviaFailed(); }
        }
        #endregion

        #region Do Load Characters
        /// <summary>
        /// DoLoadCharacters registers each new character in both the main and found stores with the
        /// same instance, so a change through one list shows in the other. Existing characters are
        /// re-keyed in both dictionaries.
        /// </summary>
        public IEnumerator DoLoadCharacters()
        {
            if (OnLoadCharactersProgressUpdated != null) OnLoadCharactersProgressUpdated(0);
            bool isSuccess = true;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.Characters.Length;
                if (OnLoadCharactersProgressUpdated != null) OnLoadCharactersProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.Characters.Length; i++)
                {
                    string characterId = _contentData.Characters[i].Id;
                    CharacterData character = GetCharacter(characterId);
                    if (character == null)
                    {
                        character = new CharacterData();
                        character.Id = _contentData.Characters[i].Id;
                        character.MongoId = _contentData.Characters[i].Id;
                        character.Name = _contentData.Characters[i].Name;
                        character.Online = false;
                        character.MainAssetBundleVersion = 1;
                        AddCharacter(character, character.MongoId);
                        AddFoundCharacter(character, character.MongoId);
                    }
                    else
                    {
                        character.MongoId = characterId;
                        ReplaceIdToMongoIdCharacter(character);
                        ReplaceIdToMongoIdFoundCharacter(character);
                    }
                    completedTask++;

                    if (OnLoadCharactersProgressUpdated != null) OnLoadCharactersProgressUpdated(completedTask / totalTask);
                    yield return null;
                }
            }


            _isLoadingContent = false;
            _isCharactersInitializing = false;
            if (isSuccess)
            {
                _isCharactersInitialized = true;
                if (OnLoadCharactersCompleted != null) OnLoadCharactersCompleted();
            }
            else { if (OnLoadCharactersFailed != null) OnLoadCharactersFailed(); }
        }
        #endregion

        #region Do Load Nilai Akhlak
        /// <summary>
        /// DoLoadIslamicEncyclopedias creates or re-keys one entry per marketing encyclopedia and
        /// copies its Type. New entries are offline, not bonus and have bundle version 1.
        /// </summary>
        public IEnumerator DoLoadIslamicEncyclopedias()
        {
            if (OnLoadIslamicEncyclopediasProgressUpdated != null) OnLoadIslamicEncyclopediasProgressUpdated(0);
            bool isSuccess = true;

            if (isSuccess)
            {
                float completedTask = 1;
                float totalTask = 1 + _contentData.IslamicEncyclopedias.Length;
                if (OnLoadIslamicEncyclopediasProgressUpdated != null) OnLoadIslamicEncyclopediasProgressUpdated(completedTask / totalTask);
                for (int i = 0; i < _contentData.IslamicEncyclopedias.Length; i++)
                {
                    string islamicEncyclopediaId = _contentData.IslamicEncyclopedias[i].Id;
                    IslamicEncyclopediaData islamicEncyclopedia = GetIslamicEncyclopedia(islamicEncyclopediaId);
                    if (islamicEncyclopedia == null)
                    {
                        islamicEncyclopedia = new IslamicEncyclopediaData();
                        islamicEncyclopedia.Id = _contentData.IslamicEncyclopedias[i].Id;
                        islamicEncyclopedia.MongoId = _contentData.IslamicEncyclopedias[i].Id;
                        islamicEncyclopedia.Name = _contentData.IslamicEncyclopedias[i].Name;
                        islamicEncyclopedia.Online = false;
                        islamicEncyclopedia.Bonus = false;
                        islamicEncyclopedia.MainAssetBundleVersion = 1;
                        islamicEncyclopedia.Type = _contentData.IslamicEncyclopedias[i].Type;
                        AddIslamicEncyclopedia(islamicEncyclopedia, islamicEncyclopedia.MongoId);
                    }
                    else
                    {
                        islamicEncyclopedia.MongoId = islamicEncyclopediaId;
                        ReplaceIdToMongoIdIslamicEncyclopedia(islamicEncyclopedia);
                    }
                    completedTask++;

                    if (OnLoadIslamicEncyclopediasProgressUpdated != null) OnLoadIslamicEncyclopediasProgressUpdated(completedTask / totalTask);
                    yield return null;
                }
            }
            _isIslamicEncyclopediasInitializing = false;
            _isLoadingContent = false;
            if (isSuccess)
            {
                _isIslamicEncyclopediasInitialized = true;
                if (OnLoadIslamicEncyclopediasCompleted != null) OnLoadIslamicEncyclopediasCompleted();
            }
            else { if (OnLoadIslamicEncyclopediasFailed != null) OnLoadIslamicEncyclopediasFailed(); }
        }
        #endregion

        #region Do Load Quiz
        /// <summary>
        /// Waits one frame and then reports completion. The flags are cleared only after the
        /// callbacks, so a handler that calls LoadQuiz again returns at the running guard.
        /// </summary>
        IEnumerator DoLoadMiniGameQuiz()
        {
            if (OnLoadQuizProgressUpdated != null) OnLoadQuizProgressUpdated(0);
            var isSuccess = true;

            yield return null;
            if (isSuccess) { if (OnLoadQuizCompleted != null) OnLoadQuizCompleted(); }
            else { if (OnLoadQuizFailed != null) OnLoadQuizFailed(); }

            _isLoadingContent = false;
            _isQuizInitializing = false;
        }
        #endregion

        #region Do Load Season Asset Bundle
        /// <summary>
        /// Waits one frame, clears the flags and then reports completion, so a handler may call
        /// LoadSeasonAssetBundle again without hitting the guard.
        /// </summary>
        IEnumerator DoLoadSeasonAssetBundle()
        {
            bool isSuccess = true;

            yield return null;

            _isSeasonAssetBundleInitializing = false;
            _isLoadingContent = false;
            if (isSuccess)
            {
                _isSeasonAssetBundleInitialized = true;
                if (OnLoadSeasonAssetBundleCompleted != null) OnLoadSeasonAssetBundleCompleted();
            }
            else { if (OnLoadSeasonAssetBundleFailed != null) OnLoadSeasonAssetBundleFailed(); }
        }
        #endregion
        #endregion

        #region On Load Arc Callback
        /// <summary>
        /// Runs when the awaited stage completes. It counts the stage toward arc progress, releases
        /// DoLoadArcs's wait and subtracts the arc handlers from the Current... copies.
        /// </summary>
        void OnLoadArcDependenciesCompleted()
        {
            _completedLoadArcTask++;

            _isLoadArcDependenciesCompleted = true;

            CurrentLoadedDependenciesFailedCallback -= OnLoadArcDependenciesFailed;
            CurrentLoadedDependenciesProgressUpdatedCallback -= OnLoadArcDependenciesProgressUpdated;
            CurrentLoadedDependenciesCompletedCallback -= OnLoadArcDependenciesCompleted;
        }
        /// <summary>
        /// Converts a stage's own 0 to 1 progress into overall arc progress. Example: two stages
        /// done with the current one at 0.25 reports (2 + 0.25) / 8 = 0.28125.
        /// </summary>
        void OnLoadArcDependenciesProgressUpdated(float value)
        {
            if (OnLoadArcsProgressUpdated != null)
            {
                Debug.LogFormat("completed : {0}, total : {1}", _completedLoadArcTask, _totalLoadArcTask);
                OnLoadArcsProgressUpdated((_completedLoadArcTask + value) / _totalLoadArcTask);
            }
        }
        /// <summary>
        /// Marks the arc load as failed and releases the wait, so DoLoadArcs breaks out of its
        /// stage loop at the next check.
        /// </summary>
        void OnLoadArcDependenciesFailed()
        {
            _isLoadArcDependenciesSuccess = false;
            _isLoadArcDependenciesCompleted = true;

            CurrentLoadedDependenciesFailedCallback -= OnLoadArcDependenciesFailed;
            CurrentLoadedDependenciesProgressUpdatedCallback -= OnLoadArcDependenciesProgressUpdated;
            CurrentLoadedDependenciesCompletedCallback -= OnLoadArcDependenciesCompleted;
        }
        #endregion

        #region On Load Comic Callback
        /// <summary>
        /// The comic counterpart of the arc completion handler. It counts toward
        /// _completedLoadComicTask and sets the comic completion flag last.
        /// </summary>
        void OnLoadComicDependenciesCompleted()
        {
            _completedLoadComicTask++;

            CurrentLoadedComicDependenciesCompletedCallback -= OnLoadComicDependenciesCompleted;
            CurrentLoadedComicDependenciesProgressUpdatedCallback -= OnLoadComicDependenciesProgressUpdated;
            CurrentLoadedComicDependenciesFailedCallback -= OnLoadComicDependenciesFailed;

            _isLoadComicDependenciesCompleted = true;
        }
        /// <summary>
        /// Forwards a combined fraction, scaled by the comic task total, to
        /// OnLoadComicProgressUpdated when it has subscribers.
        /// </summary>
        void OnLoadComicDependenciesProgressUpdated(float value)
        {
            if (OnLoadComicProgressUpdated != null)
            {
                Debug.LogFormat("completed : {0}, total : {1}", _completedLoadArcTask, _totalLoadComicTask);
                OnLoadComicProgressUpdated((_completedLoadArcTask + value) / _totalLoadComicTask);
            }
        }
        /// <summary>
        /// Sets the comic success flag false, so DoLoadComics reports OnLoadComicsFailed when it
        /// finishes.
        /// </summary>
        void OnLoadComicDependenciesFailed()
        {
            _isLoadComicDependenciesSucces = false;

            CurrentLoadedComicDependenciesCompletedCallback -= OnLoadComicDependenciesCompleted;
            CurrentLoadedComicDependenciesProgressUpdatedCallback -= OnLoadComicDependenciesProgressUpdated;
            CurrentLoadedComicDependenciesFailedCallback -= OnLoadComicDependenciesFailed;

            _isLoadComicDependenciesCompleted = true;
        }
        #endregion

        #region Get Data Wrapper
        #region Get Season
        /// <summary>
        /// Looks up by dictionary key, which after DoLoadSeasons is the marketing id. A missing id
        /// returns null, and a null id makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public SeasonData GetSeasons(string id)
        {
            if (_seasonDict.ContainsKey(id)) return _seasonDict[id];
            return null;
        }
        /// <summary>
        /// The result has one slot per id in the season's Arcs array, in the same order. Ids with
        /// no loaded arc leave a null slot, and an unknown season returns null.
        /// </summary>
        public string[] GetArcTitleListOfSeason(string seasonId)
        {
            var currentSeason = GetSeasons(seasonId);
            if (currentSeason == null) return null;

            string[] results = new string[currentSeason.Arcs.Length];

            for (int arcIndex = 0; arcIndex < results.Length; arcIndex++)
            {
                var arc = GetArc(currentSeason.Arcs[arcIndex]);
                if (arc != null)
                {
                    results[arcIndex] = arc.Title;
                }
            }

            return results;
        }
        /// <summary>
        /// Scans seasons in list order and returns the first whose Arcs array contains the id by
        /// exact string match, or null.
        /// </summary>
        public SeasonData GetSeasonOfArc(string arcId)
        {
            for (int i = 0; i < _seasons.Count; i++)
            {
                var data = _seasons[i];
                if (Array.IndexOf(data.Arcs, arcId) > -1)
                {
                    return data;
                }
            }
            return null;
        }
        #endregion

        #region Get Arc
        /// <summary>
        /// Arcs that are not loaded are left out, so the returned array can be shorter than
        /// season.Arcs and its indexes may not line up with it.
        /// </summary>
        public ArcData[] GetArcs(SeasonData seasons)
        {
            List<ArcData> result = new List<ArcData>();
            for (int i = 0; i < seasons.Arcs.Length; i++)
            {
                var arc = GetArc(seasons.Arcs[i]);
                if (arc != null)
                {
                    result.Add(arc);
                }
            }
            return result.ToArray();
        }
        public ArcData GetArc(string id)
        {
            if (_arcDict.ContainsKey(id)) return _arcDict[id];
            return null;
        }
        /// <summary>
        /// Matches on the episode's ArcMongoId, which DoLoadArcs sets on every episode it builds or
        /// reuses.
        /// </summary>
        public ArcData GetArcOf(EpisodeData episode)
        {
            if (_arcDict.ContainsKey(episode.ArcMongoId)) return _arcDict[episode.ArcMongoId];
            return null;
        }
        /// <summary>
        /// Scans all arcs and their episodes for an EpisodeId match and returns the first arc that
        /// has one.
        /// </summary>
        public ArcData GetArcOf(string episodeId)
        {
            foreach (ArcData arc in _arcs)
            {
                foreach (EpisodeData episode in arc.Episodes)
                {
                    if (episode.EpisodeId == episodeId) return arc;
                }
            }
            return null;
        }
        #endregion

        #region Get Episode
        /// <summary>
        /// Indexes the flat _arcs list, which spans every season in the order arcs were added. Any
        /// exception, such as an out-of-range index, yields null.
        /// </summary>
        public EpisodeData GetEpisode(int arcIndex, int episodeIndex)
        {
            try
            {
                ArcData arc = _arcs[arcIndex];
                return arc.Episodes[episodeIndex];
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Matches on the episode's Id property, while GetEpisodeByEpisodeId below matches on
        /// EpisodeId.
        /// </summary>
        public EpisodeData GetEpisode(string id)
        {
            for (int i = 0; i < _arcs.Count; i++)
            {
                for (int j = 0; j < _arcs[i].Episodes.Count; j++)
                {
                    if (_arcs[i].Episodes[j].Id == id) return _arcs[i].Episodes[j];
                }
            }
            return null;
        }
        public EpisodeData GetEpisodeByEpisodeId(string episodeId)
        {
            for (int i = 0; i < _arcs.Count; i++)
            {
                for (int j = 0; j < _arcs[i].Episodes.Count; j++)
                {
                    if (_arcs[i].Episodes[j].EpisodeId == episodeId) return _arcs[i].Episodes[j];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first episode in arc order whose SceneNames contains the scene, or null.
        /// </summary>
        public EpisodeData GetEpisodeBySceneName(string sceneName)
        {
            for (int i = 0; i < _arcs.Count; i++)
            {
                var arcData = _arcs[i];
                for (int j = 0; j < arcData.Episodes.Count; j++)
                {
                    var episodeData = arcData.Episodes[j];
                    for (int k = 0; k < episodeData.SceneNames.Length; k++)
                    {
                        if (episodeData.SceneNames[k] == sceneName)
                        {
                            return episodeData;
                        }
                    }
                }
            }
            return null;

        }
        #endregion

        #region Get Mini Game
        /// <summary>
        /// GetMiniGame(string) is a dictionary lookup, so it needs the current key, which is the
        /// MongoId after re-keying.
        /// </summary>
        public MiniGameData GetMiniGame(string id)
        {
            if (_miniGameDict.ContainsKey(id)) return _miniGameDict[id];
            return null;
        }
        /// <summary>
        /// Index into the insertion-ordered list. Any exception, such as an out-of-range index,
        /// yields null.
        /// </summary>
        public MiniGameData GetMiniGame(int index)
        {
            try
            {
                return _miniGames[index];
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Linear scan on Id, so it still finds a mini game whose dictionary key was moved to its
        /// MongoId.
        /// </summary>
        public MiniGameData GetMiniGameById(string id)
        {
            for (int i = 0; i < _miniGames.Count; i++)
            {
                if (_miniGames[i].Id == id) return _miniGames[i];
            }
            return null;
        }
        #endregion

        #region Get Comic
        /// <summary>
        /// Dictionary lookup by the current key. GetComicById below scans the list by Id instead.
        /// </summary>
        public ComicData GetComic(string id)
        {
            if (_comicDict.ContainsKey(id)) return _comicDict[id];
            return null;
        }

        /// <summary>
        /// Linear scan of _comics that returns the first comic whose Id matches.
        /// </summary>
        public ComicData GetComicById(string id)
        {
            for (int i = 0; i < _comics.Count; i++)
            {
                if (_comics[i].Id == id) return _comics[i];
            }
            return null;
        }
        #endregion

        #region Get Kartu Kebaikan
        /// <summary>
        /// Dictionary lookup by the current key. GetKartuKebaikanById below scans the list by Id
        /// instead.
        /// </summary>
        public KartuKebaikanData GetKartuKebaikan(string id)
        {
            if (_kartuKebaikanDict.ContainsKey(id)) return _kartuKebaikanDict[id];
            return null;
        }

        /// <summary>
        /// Linear scan of _kartuKebaikans that returns the first card whose Id matches.
        /// </summary>
        public KartuKebaikanData GetKartuKebaikanById(string id)
        {
            for (int i = 0; i < _kartuKebaikans.Count; i++)
            {
                if (_kartuKebaikans[i].Id == id) return _kartuKebaikans[i];
            }
            return null;
        }
        #endregion

        #region Get Trivia
        /// <summary>
        /// Dictionary lookup by the current key. GetTriviumById below scans the list by Id instead.
        /// </summary>
        public TriviaData GetTrivium(string id)
        {
            if (_triviaDict.ContainsKey(id)) return _triviaDict[id];
            return null;
        }

        /// <summary>
        /// Linear scan of _trivia that returns the first trivium whose Id matches.
        /// </summary>
        public TriviaData GetTriviumById(string id)
        {
            for (int i = 0; i < _trivia.Count; i++)
            {
                if (_trivia[i].Id == id) return _trivia[i];
            }
            return null;
        }
        #endregion

        #region Get Character
        /// <summary>
        /// Searches the main character store only. Found characters have their own list, scanned by
        /// GetFoundCharacterById.
        /// </summary>
        public CharacterData GetCharacter(string id)
        {
            if (_characterDict.ContainsKey(id)) return _characterDict[id];
            return null;
        }

        /// <summary>
        /// Linear scan of _characters that returns the first character whose Id matches.
        /// </summary>
        public CharacterData GetCharacterById(string id)
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                if (_characters[i].Id == id) return _characters[i];
            }
            return null;
        }
        /// <summary>
        /// Linear scan of _foundCharacters that returns the first found character whose Id matches.
        /// </summary>
        public CharacterData GetFoundCharacterById(string id)
        {
            for (int i = 0; i < _foundCharacters.Count; i++)
            {
                if (_foundCharacters[i].Id == id) return _foundCharacters[i];
            }
            return null;
        }
        #endregion

        #region Get Islamic Encyclopedia
        /// <summary>
        /// Dictionary lookup by the current key. GetIslamicEncyclopediaById below scans the list by
        /// Id instead.
        /// </summary>
        public IslamicEncyclopediaData GetIslamicEncyclopedia(string id)
        {
            if (_islamciEncyclopediaDict.ContainsKey(id)) return _islamciEncyclopediaDict[id];
            return null;
        }

        /// <summary>
        /// Linear scan of _islamicEncyclopedias that returns the first entry whose Id matches.
        /// </summary>
        public IslamicEncyclopediaData GetIslamicEncyclopediaById(string id)
        {
            for (int i = 0; i < _islamicEncyclopedias.Count; i++)
            {
                if (_islamicEncyclopedias[i].Id == id) return _islamicEncyclopedias[i];
            }
            return null;
        }
        #endregion

        #region Get Next Episode Order
        /// <summary>
        /// Walks forward through _arcs from the episode after the current one, crossing arc
        /// boundaries, and returns the first Online episode, or null if none remains. Example: the
        /// current episode is last in arc 0 and arc 1 holds an offline then an online episode, so
        /// the walk returns arc 1's second episode.
        /// </summary>
        public EpisodeData GetNextOnlineEpisodeOf(EpisodeData currentEpisode)
        {
            int episodeIndex = -1, arcIndex = -1;
            ArcData arc = GetArcOf(currentEpisode);
            if (arc == null) return null;
            else
            {
                episodeIndex = GetEpisodeIndexOf(arc, currentEpisode);
                arcIndex = GetArcIndexOf(arc);
            }
            // Either index can be -1 when the episode's EpisodeId is not found in its arc, which
            // is logged and answered with null.
            if (episodeIndex == -1 || arcIndex == -1)
            {
                Debug.LogErrorFormat("Failed get next episode, arc index : {0}, episode index : {1}", arcIndex, episodeIndex);
                return null;
            }

            episodeIndex += 1;
            while (arcIndex < _arcs.Count)
            {
                for (; episodeIndex < _arcs[arcIndex].Episodes.Count; episodeIndex++)
                {
                    if (_arcs[arcIndex].Episodes[episodeIndex].Online)
                    {
                        return _arcs[arcIndex].Episodes[episodeIndex];
                    }
                }
                arcIndex += 1;
                // After the first arc, each following arc is searched from its first episode.
                episodeIndex = 0;
            }
            return null;
        }
        /// <summary>
        /// Looks only within the episode's own arc. The last episode of an arc, or an episode whose
        /// arc is not loaded, gives null.
        /// </summary>
        public EpisodeData GetNextEpisodeOf(EpisodeData episode)
        {
            var arc = GetArc(episode.ArcMongoId);
            if (arc != null)
            {
                var episodeIndex = GetEpisodeIndexOf(arc, episode);
                if (episodeIndex == -1) return null;
                episodeIndex += 1;
                if (episodeIndex < arc.Episodes.Count)
                {
                    return arc.Episodes[episodeIndex];
                }
            }
            return null;
        }
        #endregion

        #region Get Index
        /// <summary>
        /// Returns 0, not -1, when the episode's arc is not loaded, so callers cannot tell that
        /// case from the first arc.
        /// </summary>
        public int GetArcIndexOf(EpisodeData currentEpisode)
        {
            int episodeIndex = -1, arcIndex = -1;
            ArcData arc = GetArcOf(currentEpisode);
            if (arc == null) return 0;
            else
            {
                arcIndex = GetArcIndexOf(arc);
            }
            return arcIndex;
        }

        /// <summary>
        /// Position of the arc in the flat _arcs list across all seasons, or -1 for null or an arc
        /// not in the list.
        /// </summary>
        public int GetArcIndexOf(ArcData arc)
        {
            if (arc == null) return -1;
            return _arcs.IndexOf(arc);
        }
        /// <summary>
        /// Returns the next arc id in the same season, or the first arc of the following season
        /// when this is the season's last. Setting arcIndex to -1 makes arcIndex + 1 read index 0.
        /// Example: the last of 3 arcs moves to season.Arcs[0] of the next season. It returns null
        /// at the end of the last season or when the arc's season is unknown.
        /// </summary>
        public ArcData GetNextArcOf(ArcData arc)
        {
            var season = GetSeasonOfArc(arc.MongoId);
            if (season == null) return null;
            var arcIndex = Array.IndexOf(season.Arcs, arc.MongoId);
            if (arcIndex == -1) return null;
            if (arcIndex + 1 >= season.Arcs.Length)
            {
                var seasonIndex = _seasons.IndexOf(season);
                seasonIndex += 1;
                if (seasonIndex >= _seasons.Count) return null;
                season = _seasons[seasonIndex];
                arcIndex = -1;
            }
            return GetArc(season.Arcs[arcIndex + 1]);

        }
        /// <summary>
        /// Null when current is the last season or is not in _seasons.
        /// </summary>
        public SeasonData GetNextSeason(SeasonData current)
        {
            var currentIndex = _seasons.IndexOf(current);
            if (currentIndex > -1 && currentIndex + 1 < _seasons.Count)
            {
                return _seasons[currentIndex + 1];
            }
            return null;
        }

        /// <summary>
        /// Matches on EpisodeId and returns the position within the arc, or -1 when either argument
        /// is null or there is no match.
        /// </summary>
        public int GetEpisodeIndexOf(ArcData arc, EpisodeData episode)
        {
            if (arc == null || episode == null) return -1;
            for (int i = 0; i < arc.Episodes.Count; i++)
            {
                if (arc.Episodes[i].EpisodeId == episode.EpisodeId) return i;
            }
            return -1;
        }
        #endregion

        #region Online Offline Key Dependency Reference

        #region Season Icon
        /// <summary>
        /// Loads the sprite named "icon" from the season's asset bundle. It gives null if
        /// AssetBundleManager has no bundle under that name.
        /// </summary>
        public Sprite GetSeasonIcon(SeasonData data)
        {
            var assetBundle = AssetBundleManager.Instance.GetAssetBundle(data.AssetBundle.Name);
            if (assetBundle != null)
                return assetBundle.LoadAsset<Sprite>("icon");
            return null;
        }
        #endregion

        #region Arc Title Screen
        /// <summary>
        /// The path is built from a fixed key, so every arc gets the same sprite whatever data is
        /// passed.
        /// </summary>
        public Sprite GetArcTitleScreen(ArcData data)
        {
            var path = ResourcePaths.ArcTitleScreenPath("01-jagoansholeh");
            return Resources.Load<Sprite>(path);
        }
        #endregion

        #region Nilai Akhlak Icon
        public string GetIslamicEncyclopediaExplanation(IslamicEncyclopediaData data)
        {
            return string.Empty;
        }
        #endregion
        #region Character
        /// <summary>
        /// Reads the explanation text from the marketing character entry for the character's Id, or
        /// returns an empty string when there is no entry.
        /// </summary>
        public string GetCharacterExplanation(CharacterData data, bool online)
        {
            var marketingCharacterData = MarketingContentData.Instance.GetMarketingCharacterData(data.Id);
            if (marketingCharacterData != null)
            {
                return marketingCharacterData.Explanation.text;
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns the Icon GameObject of the marketing character entry, while GetCharacterIcon2
        /// returns Icon2. Both give null without an entry.
        /// </summary>
        public GameObject GetCharacterIcon(CharacterData data, bool online)
        {
            var marketingCharacterData = MarketingContentData.Instance.GetMarketingCharacterData(data.Id);
            if (marketingCharacterData != null)
            {
                return marketingCharacterData.Icon;
            }

            return null;
        }
        public GameObject GetCharacterIcon2(CharacterData data, bool online)
        {
            var marketingCharacterData = MarketingContentData.Instance.GetMarketingCharacterData(data.Id);
            if (marketingCharacterData != null)
            {
                return marketingCharacterData.Icon2;
            }

            return null;
        }
        #endregion

        #region Kartu Kebaikan
        /// <summary>
        /// Looks up the card by its Id in the marketing data, returning the explanation text or an
        /// empty string.
        /// </summary>
        public string GetKartuKebaikanExplanation(KartuKebaikanData data)
        {
            var marketingKartuKebaikanData = MarketingContentData.Instance.GetMarketingKartuKebaikanData(data.Id);
            if (marketingKartuKebaikanData != null)
            {
                return marketingKartuKebaikanData.Explanation.text;
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the card's sprite from the marketing data, or null without an entry.
        /// </summary>
        public Sprite GetKartuKebaikanIcon(KartuKebaikanData data)
        {
            var marketingKartuKebaikanData = MarketingContentData.Instance.GetMarketingKartuKebaikanData(data.Id);
            if (marketingKartuKebaikanData != null)
            {
                return marketingKartuKebaikanData.Icon;
            }

            return null;
        }
        #endregion
        #region Trivium
        /// <summary>
        /// Looks up the trivium by its Id in the marketing data, returning the explanation text or
        /// an empty string.
        /// </summary>
        public string GetTriviumExplanation(TriviaData data)
        {
            var marketingTriviumData = MarketingContentData.Instance.GetMarketingTriviumData(data.Id);
            if (marketingTriviumData != null)
            {
                return marketingTriviumData.Explanation.text;
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the trivium's sprite from the marketing data, or null without an entry.
        /// </summary>
        public Sprite GetTriviumIcon(TriviaData data)
        {
            var marketingTriviumData = MarketingContentData.Instance.GetMarketingTriviumData(data.Id);
            if (marketingTriviumData != null)
            {
                return marketingTriviumData.Icon;
            }
            return null;
        }
        #endregion

        #region Mini Game Icon
        /// <summary>
        /// Online mini games take the "icon" sprite from their UI asset bundle, giving null if that
        /// bundle is not loaded. Offline ones load from Resources at a path built from the main and
        /// configuration identifiers.
        /// </summary>
        public Sprite GetMiniGameIcon(MiniGameData data)
        {
            if (data.Online)
            {
                var assetBundle = AssetBundleManager.Instance.GetAssetBundle(data.AssetBundleNameForUI.Name);
                if (assetBundle != null)
                    return assetBundle.LoadAsset<Sprite>("icon");
            }
            else
            {
                return Resources.Load<Sprite>(ResourcePaths.MiniGameIconPath(data.MainIdentifier, data.ConfigurationIdentifier));
            }
            return null;

        }
        #endregion

        #region Comic Icon
        /// <summary>
        /// Same split as the mini game icon, except the offline Resources path is built from the
        /// main identifier alone.
        /// </summary>
        public Sprite GetComicIcon(ComicData data)
        {
            if (data.Online)
            {
                var assetBundle = AssetBundleManager.Instance.GetAssetBundle(data.AssetBundleNameForUI.Name);
                if (assetBundle != null)
                    return assetBundle.LoadAsset<Sprite>("icon");
            }
            else
            {
                return Resources.Load<Sprite>(ResourcePaths.ComicIconPath(data.MainIdentifier));
            }
            return null;
        }
        #endregion

        #region Mini Game Level Configuration
        /// <summary>
        /// Online mini games load the "LevelConfiguration" asset from their configuration bundle.
        /// Offline ones load it from Resources at a path built from both identifiers, and null is
        /// returned when the bundle is missing.
        /// </summary>
        public ScriptableObject GetMiniGameLevelConfiguration(MiniGameData data)
        {
            if (data.Online)
            {
                var assetBundle = AssetBundleManager.Instance.GetAssetBundle(data.AssetBundleNameForLevelConfiguration.Name);
                if (assetBundle != null)
                    return assetBundle.LoadAsset<ScriptableObject>("LevelConfiguration");
            }
            else
            {
                return Resources.Load<ScriptableObject>(ResourcePaths.MiniGameLevelConfigurationPath(data.MainIdentifier, data.ConfigurationIdentifier));
            }
            return null;

        }
        #endregion

        #region Quiz Comic Object
        /// <summary>
        /// Copies icons onto the comic's quiz questions by index from the matching marketing comic.
        /// The marketing comic must exist and hold at least as many questions, which holds when the
        /// quiz array was sized from it in DoLoadComics.
        /// </summary>
        public void LoadQuizComicIcon(ComicData comic)
        {
            var comicData = MarketingContentData.Instance.GetMarketingComicData(comic.Id);

            for (int i = 0; i < comic.QuizQuestions.Length; i++)
            {
                comic.QuizQuestions[i].SetIcon(comicData.QuizQuestions[i].Icon);
            }
        }
        #endregion

        #endregion
        #endregion

        #region Unload Resources
        /// <summary>
        /// Starts an asynchronous Resources.UnloadUnusedAssets pass unless one is already running.
        /// The log lines separate refused attempts from started ones.
        /// </summary>
        public void UnloadUnusedResources()
        {
            Debug.LogFormat("Trying unload resources");
            if (_isUnloadingResources) return;
            Debug.LogFormat("Start unload resources");
            _isUnloadingResources = true;
            StartCoroutine(DoUnloadResources());
        }

        /// <summary>
        /// Polls the AsyncOperation once per frame and clears the guard when it reports isDone. If
        /// StopLoadContent halts this coroutine, it clears the guard instead.
        /// </summary>
        IEnumerator DoUnloadResources()
        {
            var ao = Resources.UnloadUnusedAssets();
            while (!ao.isDone)
            {
                yield return null;
            }
            _isUnloadingResources = false;
            Debug.LogFormat("Unload resources completed");
        }
        #endregion
    }
}
