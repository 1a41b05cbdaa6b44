/*
 * Keeps shared game session state in one singleton and holds per-scene progress in memory until it
 * is written to PlayerPrefs. GameData is mostly plain get/set properties for flags and current
 * selections such as scene types, mini-game, comic, mission info, login and purchase state; only
 * LogoutMode also writes a PlayerPrefs key. Its nested TemporaryProgress gathers records keyed by
 * object name and scene through its Record methods and returns them through its Get lookups.
 * Commit writes the buffered state to PlayerPrefs, empties the lists and dictionaries it wrote,
 * and ends with PlayerPrefs.Save. ClearProgress drops buffered state without writing it, and the
 * small nested classes are the records those collections hold.
 */
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core;
using GARRETRA.PAC;
using GARRETRA.Data;
using PlayerProgress = GARRETRA.Data.PlayerProgress;

namespace GARRETRA
{
    /// <summary>
    /// Single shared instance, reached through Singleton&lt;GameData&gt;, that other code reads and
    /// writes instead of passing state around. Almost every member is a field with a direct
    /// property over it. The exceptions are LogoutMode, which also touches PlayerPrefs, and
    /// IsMiniGamePAC, which is computed from the buffered episode.
    /// </summary>
    [Prefab("Game Data")]
    public class GameData : Singleton<GameData>
    {
        /// <summary>
        /// Held as a plain ScriptableObject, so code that needs members of a specific configuration
        /// type has to cast LevelConfiguration to that type.
        /// </summary>
        [SerializeField]
        private ScriptableObject _levelConfiguration;

        [SerializeField]
        private string _onMiniGameDoneBlock;

        /// <summary>
        /// Last and current scene types are both set by outside code. This class never copies one
        /// into the other, so keeping the previous scene up to date is left to whoever sets them.
        /// </summary>
        [SerializeField]
        private SceneType _lastSceneType;

        [SerializeField]
        private SceneType _currentSceneType;

        [SerializeField]
        private bool _clearData;

        [SerializeField]
        private int _lastMiniGameStar;

        [SerializeField]
        private bool _allAnswerLastQuizCorrect;

        [SerializeField]
        private bool _trialVersion;

        [SerializeField]
        private bool _newEpisode;

        [SerializeField]
        private bool _tutorial;

        /// <summary>
        /// Defaults to true, so AutoDialog reads true until something sets it false.
        /// </summary>
        [SerializeField]
        private bool _autoDialog = true;

        [SerializeField]
        private bool _isMiniGamePAC;

        /// <summary>
        /// Starts as an empty string rather than null, so it stays non-null until a caller assigns
        /// null.
        /// </summary>
        [SerializeField]
        private string _nextSceneLoaded = string.Empty;

        [SerializeField]
        private PlayerMissionInfo _missionInfo;

        /// <summary>
        /// Buffer of progress that has not been committed. IsMiniGamePAC reads through it without a
        /// null check, so it must be assigned before that property is read.
        /// </summary>
        [SerializeField]
        private TemporaryProgress _tempProgress;

        /// <summary>
        /// Only a getter is exposed, but it returns this same list, so callers can still add or
        /// remove names in place.
        /// </summary>
        [SerializeField]
        private List<string> _resetEquipCharacters;

        private bool _testing = false;

        /// <summary>
        /// Minigame opening from quest
        /// </summary>
        /// <value>The current mini game.</value>
        private MiniGameData _currentMiniGame;

        private PlayerProgress.MiniGameGrindingProgress _currentMiniGameGrindingProgress;

        private ComicData _currentComic;
        private Texture2D _coloringARTexture;

        string _ongoingSeasonName;

        /// <summary>
        /// The login and purchase flags are in-memory values only and are not persisted here.
        /// LogoutMode below is the only one that also writes to PlayerPrefs.
        /// </summary>
        bool _loginHasBeenChecked = false;
        bool _isDoingGoogleLogin = false;
        bool _logoutMode = false;

        int _unlockedPaidSeasonCount;

        bool _isDoingIAP = false;

        public bool IsDoingPurchase { get { return _isDoingIAP; } set { _isDoingIAP = value; } }      

        public string OngoingSeasonName
        {
            get
            {
                return _ongoingSeasonName;
            }
            set
            {
                _ongoingSeasonName = value;
            }
        }

        public int UnlockedPaidSeasonCount
        {
            get
            {
                return _unlockedPaidSeasonCount;
            }
            set
            {
                _unlockedPaidSeasonCount = value;
            }
        }

        public bool Testing
        {
            get
            {
                return _testing;
            }
            set
            {
                _testing = value;
            }
        }

        public bool LoginHasBeenChecked
        {
            get
            {
                return _loginHasBeenChecked;
            }
            set
            {
                _loginHasBeenChecked = value;
            }
        }

        public bool IsDoingGoogleLogin
        {
            get
            {
                return _isDoingGoogleLogin;
            }
            set
            {
                _isDoingGoogleLogin = value;
            }
        }

        /// <summary>
        /// Setting this also mirrors it into PlayerPrefs: true writes the "logoutmode" key and
        /// false removes it. PlayerPrefs.Save is not called here, so the key reaches disk on the
        /// next save, such as the one in TemporaryProgress.Commit.
        /// </summary>
        public bool LogoutMode
        {
            get
            {
                return _logoutMode;
            }
            set
            {
                _logoutMode = value;
                // The value stored is 0 even when logout mode is on, so only whether the key
                // exists tells the two states apart.
                if (value)
                {
                    PlayerPrefs.SetInt("logoutmode", 0);
                }
                else
                {
                    if (PlayerPrefs.HasKey("logoutmode"))
                    {
                        PlayerPrefs.DeleteKey("logoutmode");
                    }
                }
            }
        }

        public List<string> ResetEquipCharacters { get { return _resetEquipCharacters; } }

        public Texture2D ColoringARTexture { get { return _coloringARTexture; } set { _coloringARTexture = value; } }

        public TemporaryProgress TempProgress { get { return _tempProgress; } set { _tempProgress = value; } }

        public SceneType CurrentSceneType { get { return _currentSceneType; } set { _currentSceneType = value; } }

        public bool Tutorial { get { return _tutorial; } set { _tutorial = value; } }

        public PlayerProgress.MiniGameGrindingProgress CurrentMiniGameGrindingProgress { get { return _currentMiniGameGrindingProgress; } set { _currentMiniGameGrindingProgress = value; } }
        public MiniGameData CurrentMiniGame { get { return _currentMiniGame; } set { _currentMiniGame = value; } }
        public ComicData CurrentComic { get { return _currentComic; } set { _currentComic = value; } }
        /// <summary>
        /// Derived rather than stored: true only when the buffered episode exists and has a
        /// non-empty Title. For example, an EpisodeData whose Title is "" gives false, and so does
        /// a null EpisodeData.
        /// </summary>
        public bool IsMiniGamePAC { get { return TempProgress.EpisodeData != null && !string.IsNullOrEmpty(TempProgress.EpisodeData.Title); } }

        public string OnMiniGameDoneBlock { get { return _onMiniGameDoneBlock; } set { _onMiniGameDoneBlock = value; } }
        public string NextSceneLoaded { get { return _nextSceneLoaded; } set { _nextSceneLoaded = value; } }
        public ScriptableObject LevelConfiguration { get { return _levelConfiguration; } set { _levelConfiguration = value; } }
        public SceneType LastSceneType { get { return _lastSceneType; } set { _lastSceneType = value; } }
        public bool ClearData { get { return _clearData; } set { _clearData = value; } }
        public int LastMiniGameStar { get { return _lastMiniGameStar; } set { _lastMiniGameStar = value; } }
        public bool AllAnswerLastQuizCorrect { get { return _allAnswerLastQuizCorrect; } set { _allAnswerLastQuizCorrect = value; } }
        public bool TrialVersion { get { return _trialVersion; } set { _trialVersion = value; } }
        public PlayerMissionInfo MissionInfo { get { return _missionInfo; } set { _missionInfo = value; } }
        public bool NewEpisode { get { return _newEpisode; } set { _newEpisode = value; } }
        public bool AutoDialog { get { return _autoDialog; } set { _autoDialog = value; } }

        /// <summary>
        /// Per-scene progress held in memory between saves. Gameplay code records state through its
        /// Record methods, each of which updates a matching entry or appends a new one. Get methods
        /// return those same record objects. Commit writes everything to PlayerPrefs and then
        /// empties the collections it wrote, so each commit writes only what was recorded since the
        /// previous one.
        /// </summary>
        [System.Serializable]
        public class TemporaryProgress
        {
            /// <summary>
            /// Without [SerializeField], Unity does not serialize these private fields, so the
            /// season and last completed or played episodes live only in memory. Commit does not
            /// write them either.
            /// </summary>
            private SeasonData _seasonData;

            [SerializeField]
            private ArcData _arcData;

            [SerializeField]
            private EpisodeData _episodeData;

            private EpisodeData _lastCompletedEpisode;

            private EpisodeData _lastPlayedEpisode;

            [SerializeField]
            private bool _hasCompletedEpisode;

            [SerializeField]
            private bool _normalMode;

            /// <summary>
            /// RecordBGMData and CommitBGM use this object directly and never create it, so it has
            /// to be present before either runs.
            /// </summary>
            [SerializeField]
            private BGMTemporaryData _BGMData;

            [SerializeField]
            private int _trophyCompleted;

            /// <summary>
            /// This list, and the block, saved-object, camera and encyclopedia lists, hold at most
            /// one entry per key. Their Record methods update the first match before appending, and
            /// every lookup is a linear scan.
            /// </summary>
            [SerializeField]
            private List<CharacterTemporaryData> _characterData = new List<CharacterTemporaryData>();

            /// <summary>
            /// Holds both mission and door records in one list. The runtime type of each entry
            /// decides which extra fields Commit writes and which Get method can return it.
            /// </summary>
            [SerializeField]
            private List<TwoWayInteractionObjectTemporaryData> _twoWayInteractionObjectData = new List<TwoWayInteractionObjectTemporaryData>();

            [SerializeField]
            private List<CurrentBlockTemporaryData> _currentBlockData = new List<CurrentBlockTemporaryData>();

            [SerializeField]
            private List<SavedObjectTemporaryData> _savedObjectData = new List<SavedObjectTemporaryData>();

            [SerializeField]
            private List<CameraTemporaryData> _cameraData = new List<CameraTemporaryData>();

            [SerializeField]
            private List<CharacterEnsiklopediaTemporaryData> _characterEnsiklopediaData = new List<CharacterEnsiklopediaTemporaryData>();

            /// <summary>
            /// Keyed by character name. Each list holds at most one entry per slot, because
            /// RecordEquipData updates or removes a matching slot before it would append.
            /// </summary>
            [SerializeField]
            private Dictionary<string, List<EquipTemporaryData>> _equipData = new Dictionary<string, List<EquipTemporaryData>>();

            [SerializeField]
            private Dictionary<string, SkinData> _skinData = new Dictionary<string, SkinData>();

            /// <summary>
            /// Created once and exposed without a setter, so callers edit this instance in place,
            /// and ClearProgress resets it through Clear instead of replacing it.
            /// </summary>
            [SerializeField]
            private CurrentMissionData _currentMissionData = new CurrentMissionData();

            /// <summary>
            /// Empty rather than null by default, and ClearProgress restores empty.
            /// CommitLastLoadedSceneData writes whatever is here.
            /// </summary>
            [SerializeField]
            private string _lastSceneLoaded = string.Empty;

            /// <summary>
            /// Saved by CommitEvaluationProgress; ClearProgress clears it and then drops the
            /// reference.
            /// </summary>
            [SerializeField]
            private PlayerProgress.ArcProgress _arcProgress;

            /// <summary>
            /// Exposed through EpisodeProgress, but neither Commit nor ClearProgress touches it.
            /// </summary>
            [SerializeField]
            PlayerProgress.EpisodeProgress _episodeProgress;

            /// <summary>
            /// Written on commit under the episode-being-played trophy key, next to the id of
            /// EpisodeData.
            /// </summary>
            public int TrophyCompleted { get { return _trophyCompleted; } set { _trophyCompleted = value; } }
            public BGMTemporaryData BGMData { get { return _BGMData; } set { _BGMData = value; } }

            public EpisodeData LastCompletedEpisode { get { return _lastCompletedEpisode; } set { _lastCompletedEpisode = value; } }
            public EpisodeData LastPlayedEpisode { get { return _lastPlayedEpisode; } set { _lastPlayedEpisode = value; } }
            public SeasonData SeasonData { get { return _seasonData; } set { _seasonData = value; } }
            public ArcData ArcData { get { return _arcData; } set { _arcData = value; } }
            public bool HasCompletedEpisode { get { return _hasCompletedEpisode; } set { _hasCompletedEpisode = value; } }

            public PlayerProgress.ArcProgress ArcProgress{ get { return _arcProgress; } set { _arcProgress = value; } }
            public PlayerProgress.EpisodeProgress EpisodeProgress { get { return _episodeProgress; } set { _episodeProgress = value; } }
            public EpisodeData EpisodeData { get { return _episodeData; } set { _episodeData = value; } }

            public string LastSceneLoaded { get { return _lastSceneLoaded; } set { _lastSceneLoaded = value; } }
            public bool NormalMode { get { return _normalMode; } set { _normalMode = value; } }
            public CurrentMissionData CurrentMissionData { get { return _currentMissionData; } }

            /// <summary>
            /// Keeps one block name per scene. A second call for the same scene overwrites the
            /// name: recording "A" and then "B" for one scene leaves a single entry holding "B".
            /// </summary>
            public void RecordCurrentBlockData(string atScene, string name)
            {
                foreach (var data in _currentBlockData)
                {
                    if (data.AtScene == atScene)
                    {
                        data.Name = name;
                        return;
                    }
                }

                var newData = new CurrentBlockTemporaryData();
                newData.AtScene = atScene;
                newData.Name = name;
                _currentBlockData.Add(newData);
            }

            /// <summary>
            /// Upserts by name and scene together, so one character can keep separate positions and
            /// facings in different scenes. Nothing reaches PlayerPrefs until Commit.
            /// </summary>
            public void RecordCharacterData(string name, string atScene, Vector3 position, bool faceDirectionRight)
            {
                foreach (var data in _characterData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        data.Position = new Vector3(position.x, position.y, position.z);
                        data.DirectionRight = faceDirectionRight;
                        return;
                    }
                }

                var newCharData = new CharacterTemporaryData();
                newCharData.Name = name;
                newCharData.AtScene = atScene;
                newCharData.Position = new Vector3(position.x, position.y, position.z);
                newCharData.DirectionRight = faceDirectionRight;
                _characterData.Add(newCharData);
            }

            /// <summary>
            /// Upserts a mission-object record by name and scene, setting every field on both the
            /// update and the append path, so no field keeps a value from a previous call.
            /// </summary>
            public void RecordMissionObjectData(string name, string atScene, bool active, bool complete, string missionId, int actionIndex, TwoWayInteractionObject.ActionType attachedActionType)
            {
                foreach (var data in _twoWayInteractionObjectData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        // Only an existing mission entry is updated. A door entry with the same
                        // name and scene does not match, so the loop goes on and a new mission
                        // entry is appended beside it.
                        if (data is MissionObjectTemporaryData)
                        {
                            var missionData = (MissionObjectTemporaryData)data;
                            missionData.Active = active;
                            missionData.Complete = complete;
                            missionData.MissionId = missionId;
                            missionData.ActionIndex = actionIndex;
                            missionData.AttachedActionType = attachedActionType;
                            return;
                        }
                    }
                }

                var newData = new MissionObjectTemporaryData();
                newData.Name = name;
                newData.AtScene = atScene;
                newData.Active = active;
                newData.Complete = complete;
                newData.MissionId = missionId;
                newData.ActionIndex = actionIndex;
                newData.AttachedActionType = attachedActionType;
                _twoWayInteractionObjectData.Add(newData);
            }

            /// <summary>
            /// Same pattern as RecordMissionObjectData, but for doors. It updates a door entry with
            /// the same name and scene, or appends one, and leaves any mission entry under that key
            /// alone.
            /// </summary>
            public void RecordDoorObjectData(string name, string atScene, bool active, bool lockState, int actionIndex, TwoWayInteractionObject.ActionType attachedActionType)
            {
                foreach (var data in _twoWayInteractionObjectData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        if (data is DoorObjectTemporaryData)
                        {
                            var doorData = (DoorObjectTemporaryData)data;
                            doorData.Active = active;
                            doorData.Lock = lockState;
                            doorData.ActionIndex = actionIndex;
                            doorData.AttachedActionType = attachedActionType;
                            return;
                        }
                    }
                }

                var newData = new DoorObjectTemporaryData();
                newData.Name = name;
                newData.AtScene = atScene;
                newData.Active = active;
                newData.Lock = lockState;
                newData.ActionIndex = actionIndex;
                newData.AttachedActionType = attachedActionType;
                _twoWayInteractionObjectData.Add(newData);
            }

            /// <summary>
            /// Upserts by name and scene. Position is a Vector3 struct, so the stored value does
            /// not follow later changes to the caller's variable.
            /// </summary>
            public void RecordSavedObjectData(string name, string atScene, Vector3 position, bool active)
            {
                foreach (var data in _savedObjectData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        data.Active = active;
                        data.Position = position;
                        return;
                    }
                }

                var newData = new SavedObjectTemporaryData();
                newData.Name = name;
                newData.AtScene = atScene;
                newData.Active = active;
                newData.Position = position;
                _savedObjectData.Add(newData);
            }

            /// <summary>
            /// Keeps one equip entry per slot for each character, and an empty id removes the
            /// slot's entry. For slots [hat, shirt], RecordEquipData(name, "shirt", "", 0) leaves
            /// [hat]. The next commit then writes index 0 and a count of 1.
            /// </summary>
            public void RecordEquipData(string characterName, string slot, string id, float rotation)
            {
                // Creates and registers the character's list on first use, so the steps below can
                // always treat equips as non-null.
                List<EquipTemporaryData> equips = null;
                if (_equipData.ContainsKey(characterName))
                {
                    equips = _equipData[characterName];
                }
                else
                {
                    equips = new List<EquipTemporaryData>();
                    _equipData.Add(characterName, equips);
                }

                var equipIndex = -1;
                for (int i = 0; i < equips.Count; i++)
                {
                    if (equips[i].Slot == slot)
                    {
                        equipIndex = i;
                        break;
                    }
                }
                if (equipIndex != -1)
                {
                    // A null or empty id means unequip: the existing slot entry is removed instead
                    // of updated, which shifts later entries down one index for the next commit.
                    if (!string.IsNullOrEmpty(id))
                    {
                        equips[equipIndex].Id = id;
                        equips[equipIndex].Rotation = rotation;
                    } 
                    else
                    {
                        equips.RemoveAt(equipIndex);
                    }
                    return;
                }

                // Reached only when the slot is not listed yet. This path stores the id even when
                // it is empty, so unequipping a slot that was never recorded adds an entry with an
                // empty id.
                var newEquip = new EquipTemporaryData();
                newEquip.Slot = slot;
                newEquip.Id = id;
                newEquip.Rotation = rotation;
                equips.Add(newEquip);
            }

            /// <summary>
            /// One skin name per character. The entry is created on first use with Name set to the
            /// character name, and CommitSkinData later builds its key from that Name.
            /// </summary>
            public void RecordSkinData(string characterName, string skinName)
            {
                SkinData skin = null;

                if (_skinData.ContainsKey(characterName))
                {
                    skin = _skinData[characterName];
                }

                if (skin == null)
                {
                    skin = new SkinData();
                    skin.Name = characterName;
                    _skinData.Add(skin.Name, skin);
                }

                skin.Skin = skinName;
            }

            /// <summary>
            /// One camera record per scene. A later call replaces both the target and the
            /// orthographic size for that scene.
            /// </summary>
            public void RecordCameraData(string atScene, string target, float orthographicSize)
            {
                foreach (var data in _cameraData)
                {
                    if (data.AtScene == atScene)
                    {
                        data.OrthographicSize = orthographicSize;
                        data.Target = target;
                        return;
                    }
                }

                var newCameraData = new CameraTemporaryData();
                newCameraData.AtScene = atScene;
                newCameraData.Target = target;
                newCameraData.OrthographicSize = orthographicSize;
                _cameraData.Add(newCameraData);
            }

            /// <summary>
            /// Upserts lock state by character name only, with no scene in the key. ClearProgress
            /// leaves these entries in place.
            /// </summary>
            public void RecordCharacterEnsiklopediaData(string characterName, bool isLock)
            {
                foreach (var data in _characterEnsiklopediaData)
                {
                    if (data.Name == characterName)
                    {
                        data.IsLock = isLock;
                        return;
                    }
                }

                var newEnsiklopediaData = new CharacterEnsiklopediaTemporaryData();
                newEnsiklopediaData.Name = characterName;
                newEnsiklopediaData.IsLock = isLock;
                _characterEnsiklopediaData.Add(newEnsiklopediaData);
            }

            /// <summary>
            /// Overwrites the single BGM record in place. There is no history, so the last call
            /// before Commit decides what is written.
            /// </summary>
            public void RecordBGMData(string audioId, float volume)
            {
                _BGMData.Title = audioId;
                _BGMData.Volume = volume;
            }

            /// <summary>
            /// Returns the stored record itself, or null when the scene has nothing buffered.
            /// Commit empties this list, so the method returns null again until the scene is
            /// recorded anew.
            /// </summary>
            public CurrentBlockTemporaryData GetCurrentBlockData(string atScene)
            {
                foreach (var data in _currentBlockData)
                {
                    if (data.AtScene == atScene)
                    {
                        return data;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the live record, so editing it changes what the next Commit writes. Returns
            /// null on a miss.
            /// </summary>
            public CharacterTemporaryData GetCharacterData(string name, string atScene)
            {
                foreach (var data in _characterData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        return data;
                    }
                }
                return null;
            }

            /// <summary>
            /// Filters by type first, so a door with the same name and scene is never returned
            /// here.
            /// </summary>
            public MissionObjectTemporaryData GetMissionObjectData(string name, string atScene)
            {
                foreach (var data in _twoWayInteractionObjectData)
                {
                    if (data is MissionObjectTemporaryData)
                    {
                        if (data.Name == name && data.AtScene == atScene)
                        {
                            return (MissionObjectTemporaryData)data;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Filters by type first, so a mission entry with the same name and scene is never
            /// returned here.
            /// </summary>
            public DoorObjectTemporaryData GetDoorData(string name, string atScene)
            {
                foreach (var data in _twoWayInteractionObjectData)
                {
                    if (data is DoorObjectTemporaryData)
                    {
                        if (data.Name == name && data.AtScene == atScene)
                        {
                            return (DoorObjectTemporaryData)data;
                        }
                    }
                }
                return null;
            }

            public SavedObjectTemporaryData GetSavedObjectData(string name, string atScene)
            {
                foreach (var data in _savedObjectData)
                {
                    if (data.Name == name && data.AtScene == atScene)
                    {
                        return data;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the live list, so changes a caller makes are what CommitEquipData writes.
            /// Returns null when the character has no recorded equips.
            /// </summary>
            public List<EquipTemporaryData> GetEquipData(string name)
            {
                if (_equipData.ContainsKey(name))
                {
                    return _equipData[name];
                }
                return null;
            }

            public CameraTemporaryData GetCameraData(string sceneName)
            {
                foreach (var data in _cameraData)
                {
                    if (data.AtScene == sceneName)
                    {
                        return data;
                    }
                }
                return null;
            }

            /// <summary>
            /// Null when no skin was recorded for the character since the last commit or
            /// ClearProgress.
            /// </summary>
            public SkinData GetSkinData(string characterName)
            {
                if (_skinData.ContainsKey(characterName))
                {
                    return _skinData[characterName];
                }
                return null;
            }

            /// <summary>
            /// Writes every section to PlayerPrefs and then saves once. The trophy, BGM and
            /// evaluation steps read EpisodeData, the BGM record and ArcProgress directly.
            /// ClearProgress nulls the episode and arc progress, so those must be assigned again
            /// before the next Commit.
            /// </summary>
            public void Commit()
            {
                CommitLastLoadedSceneData();
                CommitCharacterData();
                CommitMissionObjectData();
                CommitSavedObjectData();
                CommitDefaultBlockData();
                CommitCurrentMissionData();
                CommitTrophyData();
                CommitEquipData();
                CommitSkinData();
                CommitCameraData();
                CommitEnsiklopedia();
                CommitWorldMode();
                CommitBGM();
                CommitPlayerData();
                CommitEvaluationProgress();

                // PlayerPrefs.Save writes all the Set calls above to disk in one step, after every
                // section has written its keys.
                PlayerPrefs.Save();
            }

            /// <summary>
            /// Hands the save to the player data manager's playing child profile; this buffer
            /// writes no keys of its own here.
            /// </summary>
            private void CommitPlayerData()
            {
                Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Save(false);
            }

            /// <summary>
            /// Position keys take the name before the scene, while the facing key takes the scene
            /// before the name. Facing is stored as 1 for right and 0 for left.
            /// </summary>
            private void CommitCharacterData()
            {
                foreach (var data in _characterData)
                {
                    PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionX(data.Name, data.AtScene), data.Position.x);
                    PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionY(data.Name, data.AtScene), data.Position.y);
                    PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionZ(data.Name, data.AtScene), data.Position.z);
                    PlayerPrefs.SetInt(PlayerPrefsKey.CharacterFaceDirectionRight(data.AtScene, data.Name), data.DirectionRight ? 1 : 0);
                }
                // Clearing after the loop means the next commit writes only characters recorded
                // after this one. The other list-based commits below follow the same rule.
                _characterData.Clear();
            }

            /// <summary>
            /// Every entry gets its shared keys: active flag, action index, and action type stored
            /// as its int value. After that, mission records add mission id and completion, and
            /// anything that is not a mission record is cast to a door to write its lock.
            /// </summary>
            private void CommitMissionObjectData()
            {
                foreach (var data in _twoWayInteractionObjectData)
                {
                    PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(data.AtScene, data.Name), data.Active ? 1 : 0);
                    PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(data.AtScene, data.Name), data.ActionIndex);
                    PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(data.AtScene, data.Name), (int)data.AttachedActionType);

                    if (data is MissionObjectTemporaryData)
                    {
                        var missionData = (MissionObjectTemporaryData) data;
                        PlayerPrefs.SetString(PlayerPrefsKey.MissionObjectObjectMissionId(missionData.AtScene, missionData.Name), missionData.MissionId);
                        PlayerPrefs.SetInt(PlayerPrefsKey.MissionObjectComplete(missionData.AtScene, missionData.Name), missionData.Complete ? 1 : 0);
                    }
                    else
                    {
                        var doorData = (DoorObjectTemporaryData) data;
                        PlayerPrefs.SetInt(PlayerPrefsKey.DoorLock(doorData.AtScene, doorData.Name), doorData.Lock ? 1 : 0);
                    }
                }
                _twoWayInteractionObjectData.Clear();
            }

            private void CommitSavedObjectData()
            {
                foreach (var data in _savedObjectData)
                {
                    PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionX(data.AtScene, data.Name), data.Position.x);
                    PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionY(data.AtScene, data.Name), data.Position.y);
                    PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionZ(data.AtScene, data.Name), data.Position.z);
                    PlayerPrefs.SetInt(PlayerPrefsKey.SavedObjectActive(data.AtScene, data.Name), data.Active ? 1 : 0);
                }
                _savedObjectData.Clear();
            }

            /// <summary>
            /// Writes each scene's block name under that scene's CurrentBlock key.
            /// </summary>
            private void CommitDefaultBlockData()
            {
                foreach (var data in _currentBlockData)
                {
                    PlayerPrefs.SetString(PlayerPrefsKey.CurrentBlock(data.AtScene), data.Name);
                }
                _currentBlockData.Clear();
            }

            /// <summary>
            /// Uses fixed key strings rather than PlayerPrefsKey helpers. The mission data is not
            /// cleared afterwards, so the same values are written again on each commit until they
            /// change.
            /// </summary>
            private void CommitCurrentMissionData()
            {
                PlayerPrefs.SetString("CurrentMissionId", _currentMissionData.MissionId);
                PlayerPrefs.SetInt("CurrentMissionClickToDone", _currentMissionData.ClickToDone);
            }

            /// <summary>
            /// Written on every commit and not reset, unlike the per-scene lists.
            /// </summary>
            private void CommitLastLoadedSceneData()
            {
                PlayerPrefs.SetString("LastSceneLoaded", LastSceneLoaded);
            }

            /// <summary>
            /// Needs EpisodeData to be set, because its Id is read directly. After writing the id
            /// and trophy count, the method asks the player data manager to save.
            /// </summary>
            private void CommitTrophyData()
            {
                PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedId(), _episodeData.Id);
                PlayerPrefs.SetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy(), TrophyCompleted);

                Singleton<PlayerDataManager>.Instance.Save(false);
            }

            /// <summary>
            /// Keys are per character and per index. For a character with [hat, shirt], index 0
            /// gets hat and index 1 gets shirt, followed by a count of 2.
            /// </summary>
            private void CommitEquipData()
            {
                foreach (var data in _equipData)
                {
                    for (int i = 0; i < data.Value.Count; i++)
                    {
                        PlayerPrefs.SetString(PlayerPrefsKey.EquipItemSlot(data.Key, i), data.Value[i].Slot);
                        PlayerPrefs.SetString(PlayerPrefsKey.EquipItemSprite(data.Key, i), data.Value[i].Id);
                        PlayerPrefs.SetFloat(PlayerPrefsKey.EquipItemRotation(data.Key, i), data.Value[i].Rotation);
                    }
                    // The count is written after the items. Keys at higher indices from an
                    // earlier, longer commit are not deleted.
                    PlayerPrefs.SetInt(PlayerPrefsKey.EquipCount(data.Key), data.Value.Count);
                }
                _equipData.Clear();
            }

            /// <summary>
            /// Builds the key from the record's Name rather than the dictionary key. The two match
            /// because RecordSkinData sets both to the character name.
            /// </summary>
            private void CommitSkinData()
            {
                foreach (var data in _skinData)
                {
                    PlayerPrefs.SetString(PlayerPrefsKey.CharacterSkin(data.Value.Name), data.Value.Skin);
                }
                _skinData.Clear();
            }

            /// <summary>
            /// Writes the size and target per scene, then empties the list.
            /// </summary>
            private void CommitCameraData()
            {
                foreach (var data in _cameraData)
                {
                    PlayerPrefs.SetFloat(PlayerPrefsKey.CameraOrthographicSize(data.AtScene), data.OrthographicSize);
                    PlayerPrefs.SetString(PlayerPrefsKey.CameraTarget(data.AtScene), data.Target);
                }
                _cameraData.Clear();
            }

            private void CommitEnsiklopedia()
            {
            }

            /// <summary>
            /// Stores normal mode as 1 or 0. It is written on every commit and not reset.
            /// </summary>
            private void CommitWorldMode()
            {
                PlayerPrefs.SetInt(PlayerPrefsKey.NormalMode(), _normalMode ? 1 : 0);
            }

            /// <summary>
            /// Reads the BGM record directly, so it needs that record to exist.
            /// </summary>
            private void CommitBGM()
            {
                PlayerPrefs.SetString(PlayerPrefsKey.BGM(), _BGMData.Title);
                PlayerPrefs.SetFloat(PlayerPrefsKey.BGMVolume(), _BGMData.Volume);
            }

            /// <summary>
            /// Delegates to the arc progress object's own Save, so ArcProgress must be non-null
            /// here.
            /// </summary>
            private void CommitEvaluationProgress()
            {
                _arcProgress.Save(false);
            }

            /// <summary>
            /// Drops buffered state without writing it. It leaves the encyclopedia list, BGM
            /// record, trophy count, normal mode, episode progress, season data and the last
            /// completed and played episodes as they are.
            /// </summary>
            public void ClearProgress()
            {
                _characterData.Clear();
                _twoWayInteractionObjectData.Clear();
                _currentBlockData.Clear();
                _savedObjectData.Clear();
                _currentMissionData.Clear();
                _equipData.Clear();
                _skinData.Clear();
                _cameraData.Clear();
                _lastSceneLoaded = string.Empty;
                _episodeData = null;
                _arcData = null;
                // Clears the progress object itself before dropping the reference, so any other
                // holder of the same ArcProgress also sees it emptied.
                if (_arcProgress != null) _arcProgress.Clear();
                _arcProgress = null;
            }
        }

        /// <summary>
        /// Names the block current in one scene; it is committed under that scene's CurrentBlock
        /// key.
        /// </summary>
        [System.Serializable]
        public class CurrentBlockTemporaryData
        {
            [SerializeField]
            private string _atScene;

            [SerializeField]
            private string _name;

            public string AtScene { get { return _atScene; } set { _atScene = value; } }
            public string Name { get { return _name; } set { _name = value; } }
        }

        /// <summary>
        /// Character position and facing for one scene, matched by name and scene together.
        /// </summary>
        [System.Serializable]
        public class CharacterTemporaryData
        {
            [SerializeField]
            private string _name;

            [SerializeField]
            private string _atScene;

            [SerializeField]
            private Vector3 _position;

            [SerializeField]
            private bool _directionRight;

            public bool DirectionRight { get { return _directionRight; } set { _directionRight = value; } }
            public Vector3 Position { get { return _position; } set { _position = value; } }
            public string AtScene { get { return _atScene; } set { _atScene = value; } }
            public string Name { get { return _name; } set { _name = value; } }
        }

        /// <summary>
        /// Base record for two-way interaction objects. Its fields are protected so door and
        /// mission records can add their own state, and commit writes these shared fields for both
        /// kinds.
        /// </summary>
        [System.Serializable]
        public class TwoWayInteractionObjectTemporaryData
        {
            [SerializeField]
            protected string _name;

            [SerializeField]
            protected string _atScene;

            [SerializeField]
            protected bool _active;

            [SerializeField]
            protected int _actionIndex;

            [SerializeField]
            protected TwoWayInteractionObject.ActionType _attachedActionType;

            public string Name { get { return _name; } set { _name = value; } }
            public string AtScene { get { return _atScene; } set { _atScene = value; } }
            public bool Active { get { return _active; } set { _active = value; } }
            public int ActionIndex { get { return _actionIndex; } set { _actionIndex = value; } }
            public TwoWayInteractionObject.ActionType AttachedActionType { get { return _attachedActionType; } set { _attachedActionType = value; } }
        }

        /// <summary>
        /// Adds the lock state, which commit writes under the DoorLock key.
        /// </summary>
        public class DoorObjectTemporaryData : TwoWayInteractionObjectTemporaryData
        {
            [SerializeField]
            protected bool _lock;

            public bool Lock { get { return _lock; } set { _lock = value; } }
        }

        /// <summary>
        /// Adds completion and mission id, which commit writes under the mission-object keys.
        /// </summary>
        [System.Serializable]
        public class MissionObjectTemporaryData : TwoWayInteractionObjectTemporaryData
        {
            [SerializeField]
            private bool _complete;

            [SerializeField]
            private string _missionId;

            public bool Complete { get { return _complete; } set { _complete = value; } }
            public string MissionId { get { return _missionId; } set { _missionId = value; } }
        }

        /// <summary>
        /// The mission currently in progress. Clear resets it to an empty id and zero clicks
        /// without replacing the object.
        /// </summary>
        [System.Serializable]
        public class CurrentMissionData
        {
            [SerializeField]
            private string _missionId;

            [SerializeField]
            private int _clickToDone;

            public string MissionId { get { return _missionId; } set { _missionId = value; } }

            public int ClickToDone { get { return _clickToDone; } set { _clickToDone = value; } }

            public void Clear()
            {
                _missionId = string.Empty;
                _clickToDone = 0;
            }
        }

        [System.Serializable]
        public class SavedObjectTemporaryData
        {
            [SerializeField]
            private string _name;

            [SerializeField]
            private string _atScene;

            [SerializeField]
            private Vector3 _position;

            [SerializeField]
            private bool _active;

            public string Name { get { return _name; } set { _name = value; } }
            public string AtScene { get { return _atScene; } set { _atScene = value; } }
            public Vector3 Position { get { return _position; } set { _position = value; } }
            public bool Active { get { return _active; } set { _active = value; } }
        }

        /// <summary>
        /// One equipped item per slot: the item id and its rotation.
        /// </summary>
        [System.Serializable]
        public class EquipTemporaryData
        {
            [SerializeField]
            private string _id;

            [SerializeField]
            private string _slot;

            [SerializeField]
            private float _rotation;

            public string Id { get { return _id; } set { _id = value; } }
            public string Slot { get { return _slot; } set { _slot = value; } }
            public float Rotation { get { return _rotation; } set { _rotation = value; } }
        }

        [System.Serializable]
        public class CameraTemporaryData
        {
            [SerializeField]
            private string _atScene;

            [SerializeField]
            private string _target;

            [SerializeField]
            private float _orthographicSize;

            public string Target { get { return _target; } set { _target = value; } }
            public string AtScene { get { return _atScene; } set { _atScene = value; } }
            public float OrthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
        }

        [System.Serializable]
        public class CharacterEnsiklopediaTemporaryData
        {
            [SerializeField]
            private string _name;

            [SerializeField]
            private bool _isLock;

            public string Name { get { return _name; } set { _name = value; } }
            public bool IsLock { get { return _isLock; } set { _isLock = value; } }
        }

        /// <summary>
        /// Title reads and writes the _id field; CommitBGM stores Title and Volume under the BGM
        /// keys.
        /// </summary>
        [System.Serializable]
        public class BGMTemporaryData
        {
            [SerializeField]
            private string _id;

            [SerializeField]
            private float _volume;

            public string Title { get { return _id; } set { _id = value; } }
            public float Volume { get { return _volume; } set { _volume = value; } }
        }

        /// <summary>
        /// Name repeats the dictionary key it is stored under, and Skin is the value CommitSkinData
        /// writes.
        /// </summary>
        [System.Serializable]
        public class SkinData
        {
            [SerializeField]
            private string _name;

            [SerializeField]
            private string _skin;

            public string Name { get { return _name; } set { _name = value; } }
            public string Skin { get { return _skin; } set { _skin = value; } }
        }
    }
}
