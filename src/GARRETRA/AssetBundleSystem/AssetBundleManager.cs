/*
 * Runs a singleton, one-at-a-time queue of asset bundle load tasks and unloads bundles again.
 * Callers first fill the queue through LoadMiniGame, LoadEpisode, LoadComic, LoadAR or
 * LoadColoringAR, then call StartDownload, which stores the run callbacks and the task count. Each
 * frame, Update starts the next task as a coroutine whenever none is running. The success handler
 * clears the current task so the following frame picks up the next one, and on the last task it
 * stops the run and reports success. A failure ends the run, drops the rest of the queue and
 * reports failure.
 */
using com.kleberswf.lib.core;
using UnityEngine.Networking;
using GARRETRA.Data;
using System.IO;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

namespace GARRETRA.AssetBundleSystem
{
    [Prefab("Asset Bundle Manager")]
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        /// <summary>
        /// Rooms of the current episode. Set by the four-argument LoadEpisode and read by both
        /// LoadEpisode and UnloadEpisode. UnloadEpisode's online branch sets it back to null, so
        /// the three-argument LoadEpisode needs it set beforehand.
        /// </summary>
        RoomData[] _rooms;

        /// <summary>
        /// One queued load: a bundle record and two flags. AssetBundleData is a struct, so the task
        /// holds a copy taken at enqueue time. Changing Commons or another property afterwards does
        /// not alter tasks already queued. Update reads LoadAllAsset when it starts the task.
        /// </summary>
        public struct Task
        {
            AssetBundleData _assetBundle;
            bool _loadAllAsset;

            bool _resetRecord;
            public Task(AssetBundleData assetBundle, bool loadAllAsset, bool resetRecord)
            {
                this._assetBundle = assetBundle;

                this._loadAllAsset = loadAllAsset;

                this._resetRecord = resetRecord;
            }

            public AssetBundleData AssetBundle => _assetBundle;

            public bool LoadAllAsset => _loadAllAsset;

            public bool ResetRecord => _resetRecord;
        }

        /// <summary>
        /// LoadAllAsset of the task most recently started by Update, passed on to LoadAssetBundle.
        /// </summary>
        bool _loadAllAsset;

        /// <summary>
        /// True from StartDownload until StopDownload; Update only pumps the queue while it is set.
        /// </summary>
        bool _isDownloading;
        public bool IsDownloading => _isDownloading;

        /// <summary>
        /// Enumerator of the load coroutine in flight, or null. Update starts a new task only while
        /// this is null, which keeps loads strictly one at a time.
        /// </summary>
        IEnumerator CurrentTask;
        List<AssetBundle> _loadedAssetBundleList = new List<AssetBundle>();
        AssetBundle _loadedAssetBundle;

        /// <summary>
        /// Bundles by name; this is the lookup used by GetAssetBundle and the Unload methods.
        /// </summary>
        Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Pending tasks in the order they will be started; enqueueing never removes duplicates.
        /// </summary>
        Queue<Task> _nextTask = new Queue<Task>();

        /// <summary>
        /// Tasks finished in the current run; together with _totalTask it forms the overall
        /// progress.
        /// </summary>
        float _completedTask;
        /// <summary>
        /// Queue length captured by StartDownload; tasks enqueued after that call are not counted.
        /// </summary>
        int _totalTask;


        HashSet<string> _loadedAssetBundleHash = new HashSet<string>();

        AssetBundleData _miniGamesCommons;
        AssetBundleData _comicCommons;

        // Asset bundle Point and Click
        AssetBundleData _pointAndClicksCommons;
        AssetBundleData _pointAndClicksEquips;
        AssetBundleData _pointAndClicksKartuKebaikans;
        AssetBundleData _pointAndClicksProps;



        AssetBundleData _commons;
        AssetBundleData _AR;
        AssetBundleData _ARScenes;

        AssetBundleData _ColoringAR;
        AssetBundleData _ColoringARScenes;

        AssetBundleData _episodeWorldCommons;

        public AssetBundleData Commons { get => _commons; set => _commons = value; }
        public AssetBundleData MiniGamesCommons { get => _miniGamesCommons; set => _miniGamesCommons = value; }
        public AssetBundleData ComicCommons { get => _comicCommons; set => _comicCommons = value; }
        public AssetBundleData PointAndClicksCommons { get => _pointAndClicksCommons; set => _pointAndClicksCommons = value; }
        public AssetBundleData PointAndClicksEquips { get => _pointAndClicksEquips; set => _pointAndClicksEquips = value; }
        public AssetBundleData PointAndClicksKartuKebaikans { get => _pointAndClicksKartuKebaikans; set => _pointAndClicksKartuKebaikans = value; }
        public AssetBundleData PointAndClicksProps { get => _pointAndClicksProps; set => _pointAndClicksProps = value; }
        public AssetBundleData AR { get => _AR; set => _AR = value; }
        public AssetBundleData ARScenes { get => _ARScenes; set => _ARScenes = value; }
        public AssetBundleData ColoringAR { get => _ColoringAR; set => _ColoringAR = value; }
        public AssetBundleData ColoringARScenes { get => _ColoringARScenes; set => _ColoringARScenes = value; }
        public AssetBundleData EpisodeWorldCommons { get => _episodeWorldCommons; set => _episodeWorldCommons = value; }

        /// <summary>
        /// Callbacks for the whole run, stored by StartDownload. They are separate from the
        /// per-task handlers passed to LoadAssetBundle.
        /// </summary>
        UnityAction OnLoadSuccess;
        UnityAction OnLoadFailed;
        UnityAction<float> OnLoadProgressUpdated;
        bool _isAssetBundleBaseUrlInitialized;
        protected override void Awake()
        {
            base.Awake();

            Caching.maximumAvailableDiskSpace = 268435456; // 256 mb ( 1024 * 1024 * 256 )

            Debug.LogFormat("Cache maximum avalaible disk : {0}", Caching.maximumAvailableDiskSpace);
        }

        /// <summary>
        /// Starts at most one task per frame, and only when a run is active and no coroutine is in
        /// flight.
        /// </summary>
        void Update()
        {
            if (_isDownloading && CurrentTask == null)
            {
                if (_nextTask.Count > 0)
                {
                    Task Task = _nextTask.Dequeue();

                    _loadAllAsset = Task.LoadAllAsset;

                    CurrentTask = LoadAssetBundle(Task.AssetBundle, OnLoadAssetBundleSuccess, OnLoadAssetBundleFailed, OnLoadAssetBundleProgressUpdate, _loadAllAsset);

                    StartCoroutine(CurrentTask);
                }
            }
        }

        /// <summary>
        /// Call this after the Load methods have filled the queue: _totalTask is taken from the
        /// queue length here, and Update begins dequeuing on the next frame. If the queue is empty,
        /// Update never starts a task, so neither callback fires. clearPrevCache only empties
        /// _loadedAssetBundleHash.
        /// </summary>
        public void StartDownload(UnityAction OnSuccess, UnityAction OnFailed, UnityAction<float> OnProgressUpdated, bool clearPrevCache)
        {
            if (clearPrevCache) _loadedAssetBundleHash.Clear();
            OnLoadSuccess = OnSuccess;
            OnLoadFailed = OnFailed;
            OnLoadProgressUpdated = OnProgressUpdated;
            _completedTask = 0;
            _totalTask = _nextTask.Count;
            _isDownloading = true;
        }

        /// <summary>
        /// Halts the run: clearing the flag stops Update, the running coroutine is stopped, and
        /// every queued task is discarded. Also used internally after the last success and after
        /// any failure.
        /// </summary>
        public void StopDownload()
        {
            _isDownloading = false;

            if (CurrentTask != null)
            {
                StopCoroutine(CurrentTask);

                CurrentTask = null;
            }

            _nextTask.Clear();
        }

        /// <summary>
        /// Per-task success handler. With more tasks queued it only clears CurrentTask, so the next
        /// Update starts the following one. On the last task, StopDownload runs before
        /// OnLoadSuccess, so the manager is already idle when the caller is notified.
        /// </summary>
        void OnLoadAssetBundleSuccess()
        {
            _completedTask++;
            if (_nextTask.Count == 0)
            {
                StopDownload();
                if (OnLoadSuccess != null) OnLoadSuccess();
            }
            else
            {
                CurrentTask = null;
            }
        }

        /// <summary>
        /// Maps a task's own 0..1 progress onto the whole run. Example: with 4 tasks, 2 done and
        /// the current one at 0.5, the result is (2 + 0.5) / 4 = 0.625.
        /// </summary>
        void OnLoadAssetBundleProgressUpdate(float progress)
        {
            if (OnLoadProgressUpdated != null) OnLoadProgressUpdated.Invoke((_completedTask + progress) / _totalTask);
        }


        /// <summary>
        /// One failed task ends the whole run; the remaining queued tasks are discarded before
        /// OnLoadFailed is called.
        /// </summary>
        void OnLoadAssetBundleFailed()
        {
            StopDownload();
            if (OnLoadFailed != null) OnLoadFailed();
        }

        /// <summary>
        /// Looks the bundle up by Name only, so the version plays no part, and an unknown name does
        /// nothing. Passing true to Unity's Unload also destroys objects already loaded from the
        /// bundle.
        /// </summary>
        public void UnloadAssetBundle(AssetBundleData data, bool unloadAllLoadedObject = false)
        {
            if (_loadedAssetBundles.ContainsKey(data.Name))
            {
                _loadedAssetBundles[data.Name].Unload(unloadAllLoadedObject);

                _loadedAssetBundles.Remove(data.Name);
            }
        }

        public void SaveAssetBundleLocalStorageDictionary()
        {
        }

        /// <summary>
        /// Returns null for any name not registered in _loadedAssetBundles.
        /// </summary>
        public AssetBundle GetAssetBundle(string assetBundleName)
        {
            if (_loadedAssetBundles.ContainsKey(assetBundleName) == false)
            {
                return null;
            }

            return _loadedAssetBundles[assetBundleName];
        }

        Coroutine DownloadBackground;
        /// <summary>
        /// The coroutine handle is kept so StopEpisodesBackground can stop it; starting again
        /// overwrites the handle.
        /// </summary>
        public void LoadEpisodesBackground(EpisodeData[] episodes)
        {
            DownloadBackground = StartCoroutine(DoLoadEpisodesBackground(episodes));
        }

        /// <summary>
        /// Does nothing if no background load has been started.
        /// </summary>
        public void StopEpisodesBackground()
        {
            if (DownloadBackground != null)
                StopCoroutine(DownloadBackground);
        }


        /// <summary>
        /// Wipes all local state: every PlayerPrefs key, every file and folder under
        /// persistentDataPath, and every tracked bundle together with its loaded objects, then
        /// Unity's bundle cache. Bundles are unloaded before Caching.CleanCache because it does not
        /// remove cached bundles that are still in use.
        /// </summary>
        public void ClearLoadedAssetBundles()
        {
            PlayerPrefs.DeleteAll();

            DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);
            //Delete all files from the Directory
            foreach (FileInfo file in directory.GetFiles()) file.Delete();
            //Delete all child Directories
            foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);

            //Clear the list manage asset bundle
            foreach (KeyValuePair<string, AssetBundle> a in _loadedAssetBundles)
            {
                a.Value.Unload(true);
            }
            _loadedAssetBundles.Clear();

            //Clear Cached
            Caching.CleanCache();
        }

        /// <summary>
        /// Unloads the bundles in _loadedAssetBundleList while keeping their loaded objects, then
        /// empties that list, the name lookup and _loadedAssetBundleHash.
        /// </summary>
        public void UnloadAssetBundle()
        {
            for (int i = 0; i < _loadedAssetBundleList.Count; i++)
            {
                _loadedAssetBundleList[i].Unload(false);
            }

            _loadedAssetBundleList.Clear();
            _loadedAssetBundles.Clear();

            _loadedAssetBundleHash.Clear();
        }

        /// <summary>
        /// Waits one frame, then invokes OnLoadSuccess if it was given. Update relies on that
        /// callback (OnLoadAssetBundleSuccess) to clear CurrentTask and advance the queue.
        /// </summary>
        public IEnumerator LoadAssetBundle(AssetBundleData data, UnityAction OnLoadSuccess, UnityAction OnLoadFail, UnityAction<float> OnProgressUpdated = null, bool loadAllAssets = true)
        {
            yield return null;

            if (OnLoadSuccess != null) OnLoadSuccess.Invoke();
        }

        /// <summary>
        /// Queues _commons and _miniGamesCommons first, then the game's own bundles. The
        /// loadAssetBundle argument becomes each task's LoadAllAsset flag.
        /// </summary>
        public void LoadMiniGame(MiniGameData miniGame, bool loadAssetBundle, bool resetRecord)
        {

            _nextTask.Enqueue(new Task(_commons, loadAssetBundle, resetRecord));
            _nextTask.Enqueue(new Task(_miniGamesCommons, loadAssetBundle, resetRecord));
            // Whether the scene name is in ContentDataManager's offline scene list decides which
            // bundles are queued below.
            bool isOfflineMiniGame = ContentDataManager.Instance.OfflineMiniGameScenes.Contains(miniGame.SceneName);

            if (!isOfflineMiniGame)
            {
                _nextTask.Enqueue(new Task(miniGame.AssetBundleNamesForMiniGame, loadAssetBundle, resetRecord));
                // The level-configuration bundle is queued only when the game has a configuration
                // identifier.
                if (!string.IsNullOrEmpty(miniGame.ConfigurationIdentifier))
                {
                    _nextTask.Enqueue(new Task(miniGame.AssetBundleNameForLevelConfiguration, loadAssetBundle, resetRecord));
                }
                _nextTask.Enqueue(new Task(miniGame.AssetBundleNameForScenes, loadAssetBundle, resetRecord));
            }
            else
            {
                // Offline games queue only a level-configuration bundle, and only when its name is
                // set.
                if (!string.IsNullOrEmpty(miniGame.AssetBundleNameForLevelConfiguration.Name))
                {
                    _nextTask.Enqueue(new Task(miniGame.AssetBundleNameForLevelConfiguration, loadAssetBundle, resetRecord));
                }
            }
        }

        /// <summary>
        /// Stores rooms for this call and for the later UnloadEpisode, then delegates.
        /// </summary>
        public void LoadEpisode(EpisodeData episode, RoomData[] rooms, bool loadAllAsset, bool resetRecord)
        {
            _rooms = rooms;
            LoadEpisode(episode, loadAllAsset, resetRecord);
        }
        /// <summary>
        /// Queues every bundle an online episode needs, in this order: online mini games, the comic
        /// or trivium, the card, point-and-click bundles, characters, encyclopedias, rooms, and the
        /// episode scenes last. Offline episodes queue nothing.
        /// </summary>
        public void LoadEpisode(EpisodeData episode, bool loadAllAsset, bool resetRecord)
        {
            if (episode.Online)
            {
                for (int j = 0; j < episode.MiniGames.Length; j++)
                {
                    MiniGameData miniGame = ContentDataManager.Instance.GetMiniGame(episode.MiniGames[j]);
                    if (miniGame == null)
                    {
                        Debug.LogErrorFormat("Failed Load Mini Game : {0}, Data Not Found", episode.MiniGames[j]);
                        continue;
                    }
                    // Offline mini games are skipped. Online ones are queued with both flags
                    // false, whatever this call's arguments are.
                    if (!miniGame.Online) { continue; }

                    // Each call queues _commons and _miniGamesCommons again, so an episode with
                    // three online mini games queues each of them three times.
                    LoadMiniGame(miniGame, false, false);
                }

                if (episode.AdditionalTrophyType == TrophyType.Quiz)
                {
                    ComicData comic = ContentDataManager.Instance.GetComic(episode.Comic);

                    if (comic == null)
                    {
                        Debug.LogErrorFormat("Failed Load Comic : {0}, Data Not Found", episode.Comic);
                        // A missing comic ends the method here. Tasks already queued stay in the
                        // queue, and the later bundles, scenes included, are not queued; the
                        // trivium and card cases below behave the same way.
                        return;
                    }

                    // LoadComic queues _commons and _miniGamesCommons once more.
                    LoadComic(comic, false, false);
                }
                else if (episode.AdditionalTrophyType == TrophyType.Trivia)
                {
                    TriviaData trivium = ContentDataManager.Instance.GetTrivium(episode.Trivium);

                    if (trivium == null)
                    {
                        Debug.LogErrorFormat("Failed Load trivium Failed : {0}, Data Not Found", episode.Trivium);
                        return;
                    }

                    _nextTask.Enqueue(new Task(trivium.AssetBundle, loadAllAsset, resetRecord));
                }

                if (!string.IsNullOrEmpty(episode.KartuKebaikan))
                {
                    KartuKebaikanData kartuKebaikan = ContentDataManager.Instance.GetKartuKebaikan(episode.KartuKebaikan);

                    if (kartuKebaikan == null)
                    {
                        Debug.LogErrorFormat("Failed Load kartukebaikan Failed : {0}, Data Not Found", episode.KartuKebaikan);
                        return;
                    }

                    _nextTask.Enqueue(new Task(kartuKebaikan.AssetBundle, loadAllAsset, resetRecord));
                }


                _nextTask.Enqueue(new Task(_pointAndClicksCommons, loadAllAsset, resetRecord));
                _nextTask.Enqueue(new Task(_pointAndClicksProps, loadAllAsset, resetRecord));

                _nextTask.Enqueue(new Task(episode.AssetBundleNamesForPointAndClick, loadAllAsset, resetRecord));

                for (int j = 0; j < episode.Characters.Length; j++)
                {
                    CharacterData character = ContentDataManager.Instance.GetCharacter(episode.Characters[j]);

                    // Unknown character ids are skipped without a log, unlike mini games.
                    if (character == null) continue;

                    _nextTask.Enqueue(new Task(character.AssetBundle, loadAllAsset, resetRecord));
                }

                {
                    // Unlike Characters and MiniGames, this array may be null.
                    if (episode.IslamicEncyclopedias != null)
                    {
                        for (int j = 0; j < episode.IslamicEncyclopedias.Length; j++)
                        {
                            IslamicEncyclopediaData islamicEncyclopedia = ContentDataManager.Instance.GetIslamicEncyclopedia(episode.IslamicEncyclopedias[j]);

                            if (islamicEncyclopedia == null) continue;

                            _nextTask.Enqueue(new Task(islamicEncyclopedia.AssetBundle, loadAllAsset, resetRecord));
                        }
                    }
                }
                // _rooms must already be set, normally by the four-argument overload.
                for (int i = 0; i < _rooms.Length; i++)
                {
                    _nextTask.Enqueue(new Task(_rooms[i].AssetBundle, loadAllAsset, resetRecord));
                }

                // Queued last, so it starts only after every other task of this episode has
                // succeeded.
                _nextTask.Enqueue(new Task(episode.AssetBundleNameForScenes, loadAllAsset, resetRecord));

            }
        }

        /// <summary>
        /// Queues the comic and its quiz bundles. The quiz bundles come from static ComicData
        /// members, so they are the same for every comic.
        /// </summary>
        public void LoadComic(ComicData comic, bool loadAllAsset, bool resetRecord)
        {
            _nextTask.Enqueue(new Task(_commons, loadAllAsset, resetRecord));
            _nextTask.Enqueue(new Task(_comicCommons, loadAllAsset, resetRecord));

            _nextTask.Enqueue(new Task(comic.AssetBundleNamesForComic, loadAllAsset, resetRecord));
            _nextTask.Enqueue(new Task(comic.AssetBundleNameForLevelConfiguration, loadAllAsset, resetRecord));
            _nextTask.Enqueue(new Task(comic.AssetBundleNameForScenes, loadAllAsset, resetRecord));

            _nextTask.Enqueue(new Task(_miniGamesCommons, loadAllAsset, resetRecord));
            _nextTask.Enqueue(new Task(ComicData.AssetBundleNamesForMiniGameQuiz, loadAllAsset, resetRecord));
            _nextTask.Enqueue(new Task(ComicData.AssetBundleNamesForScenesQuiz, loadAllAsset, resetRecord));
        }

        /// <summary>
        /// Every AR task asks to load all assets and reset the record, whatever the caller wants.
        /// </summary>
        public void LoadAR(CharacterData[] allCharacters)
        {
            _nextTask.Enqueue(new Task(_commons, true, true));

            for (int i = 0; i < allCharacters.Length; i++)
            {
                _nextTask.Enqueue(new Task(allCharacters[i].AssetBundle, true, true));
            }

            _nextTask.Enqueue(new Task(_AR, true, true));
            _nextTask.Enqueue(new Task(_ARScenes, true, true));
        }

        /// <summary>
        /// Same fixed flags as LoadAR: all three tasks use true for both.
        /// </summary>
        public void LoadColoringAR()
        {
            _nextTask.Enqueue(new Task(_commons, true, true));
            _nextTask.Enqueue(new Task(_ColoringAR, true, true));
            _nextTask.Enqueue(new Task(_ColoringARScenes, true, true));
        }

        /// <summary>
        /// Each pass sets hasError to false, so every episode is logged as completed and counted.
        /// After the initial one-frame wait, the loop runs through all episodes within a single
        /// frame; an empty array just logs start and completion.
        /// </summary>
        public IEnumerator DoLoadEpisodesBackground(EpisodeData[] episodes)
        {
            yield return null;

            int completed = 0;

            Debug.Log("Start Load Episodes Background");
            while (completed < episodes.Length)
            {
                bool hasError = false;

                if (!hasError)
                {
                    Debug.LogFormat("Load episodes - {0} : {1} Completed", completed, episodes[completed].Id);
                    completed++;
                }
                else
                {
                    Debug.LogFormat("Load episodes - {0} : {1} Failed", completed, episodes[completed].Id);
                }
            }

            Debug.Log("Load Episodes Background Completed");


        }

        /// <summary>
        /// Mirrors LoadEpisode in roughly reverse order, unloading by name without destroying
        /// loaded objects, and leaves offline episodes untouched. _rooms must still hold the rooms
        /// passed at load time. It is cleared here, so the next LoadEpisode needs rooms again.
        /// </summary>
        public void UnloadEpisode(EpisodeData episode)
        {
            if (episode.Online)
            {
                UnloadAssetBundle(episode.AssetBundleNameForScenes);

                for (int i = 0; i < _rooms.Length; i++)
                {
                    UnloadAssetBundle(_rooms[i].AssetBundle);
                }


                _rooms = null;

                if (episode.IslamicEncyclopedias != null)
                {
                    for (int j = 0; j < episode.IslamicEncyclopedias.Length; j++)
                    {
                        IslamicEncyclopediaData islamicEncyclopedia = ContentDataManager.Instance.GetIslamicEncyclopedia(episode.IslamicEncyclopedias[j]);

                        if (islamicEncyclopedia == null) continue;
                        UnloadAssetBundle(islamicEncyclopedia.AssetBundle);
                    }
                }

                for (int j = 0; j < episode.Characters.Length; j++)
                {
                    CharacterData character = ContentDataManager.Instance.GetCharacter(episode.Characters[j]);

                    if (character == null) continue;
                    UnloadAssetBundle(character.AssetBundle);
                }

                UnloadAssetBundle(episode.AssetBundleNamesForPointAndClick);
                UnloadAssetBundle(_pointAndClicksProps);
                UnloadAssetBundle(_pointAndClicksCommons);

                if (episode.AdditionalTrophyType == TrophyType.Quiz)
                {
                    ComicData comic = ContentDataManager.Instance.GetComic(episode.Comic);

                    if (comic == null)
                    {
                        Debug.LogErrorFormat("Failed Load Comic : {0}, Data Not Found", episode.Comic);
                    }
                    UnloadComic(comic);
                }
                else if (episode.AdditionalTrophyType == TrophyType.Trivia)
                {
                    TriviaData trivium = ContentDataManager.Instance.GetTrivium(episode.Trivium);

                    // A missing trivium is logged and its unload is skipped.
                    if (trivium == null)
                    {
                        Debug.LogErrorFormat("Failed Load trivium Failed : {0}, Data Not Found", episode.Trivium);
                    }
                    else
                    {
                        UnloadAssetBundle(trivium.AssetBundle);
                    }
                }

                for (int j = 0; j < episode.MiniGames.Length; j++)
                {
                    MiniGameData miniGame = ContentDataManager.Instance.GetMiniGame(episode.MiniGames[j]);
                    if (miniGame == null)
                    {
                        Debug.LogErrorFormat("Failed Load Mini Game : {0}, Data Not Found", episode.MiniGames[j]);
                        continue;
                    }
                    UnloadMiniGame(miniGame);
                }
            }
        }

        public void UnloadMiniGame(MiniGameData miniGame)
        {
        }

        public void UnloadComic(ComicData data)
        {
        }

        /// <summary>
        /// Unloads the scene bundle before the AR bundle, then each character's bundle; _commons
        /// stays loaded.
        /// </summary>
        public void UnloadAR(CharacterData[] allCharacters)
        {
            UnloadAssetBundle(_ARScenes);
            UnloadAssetBundle(_AR);

            for (int i = 0; i < allCharacters.Length; i++)
            {
                UnloadAssetBundle(allCharacters[i].AssetBundle);
            }
        }

        /// <summary>
        /// Scenes go first, then the coloring bundle; _commons stays loaded here as well.
        /// </summary>
        public void UnloadColoringAR()
        {
            UnloadAssetBundle(_ColoringARScenes);
            UnloadAssetBundle(_ColoringAR);
        }
    }
}
