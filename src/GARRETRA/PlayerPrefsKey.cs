/*
 * Turns content ids, scene names, object names and equipment slots into PlayerPrefs key strings;
 * it holds no state and reads or writes nothing itself. Most keys are a fixed prefix joined to an
 * id, while scene-object keys all go through ObjectKey, which joins the scene, the object name and
 * the stored field. Callers must pass the same arguments when saving and loading, since a
 * different scene or name gives a different key, and the saved value then appears to be missing.
 */
namespace GARRETRA
{
    /// <summary>
    /// The PlayerPrefs keys the game saves its state under. Every key is built here, so each value has
    /// one key: objects of a scene are keyed by scene and object name, content by its id.
    /// </summary>
    public static class PlayerPrefsKey
    {
        #region Content
        /// <summary>
        /// Each content key is a prefix plus the id, so a character named Hero gives
        /// CharacterLock_Hero; the prefix keeps the same id apart across content kinds.
        /// </summary>
        public static string CharactersLock(string characterName) { return "CharacterLock_" + characterName; }
        public static string IslamicEncyclopediaLock(string id) { return "IslamicEncyclopediaLock_" + id; }
        public static string TriviumLock(string id) { return "TriviumLock_" + id; }
        public static string TampilkanPengumuman(string childId) { return "TampilkanPengumuman_" + childId; }
        /// <summary>
        /// Keys without arguments name a single value for the whole install, shared by every scene.
        /// </summary>
        public static string EnergiKebaikan() { return "EnergiKebaikan"; }
        #endregion

        #region Episode Being Played
        public static string EpisodeBeingPlayedId() { return "EpisodeBeingPlayed_Id"; }
        public static string EpisodeBeingPlayedTrophy() { return "EpisodeBeingPlayed_Trophy"; }
        public static string EpisodeBeingPlayedNewEpisode() { return "EpisodeBeingPlayed_NewEpisode"; }
        public static string NormalMode() { return "NormalMode"; }
        public static string BGM() { return "BGM"; }
        public static string BGMVolume() { return "BGM_Volume"; }
        #endregion

        #region Scene Objects
        /// <summary>
        /// These three take the name before the scene, while those below take the scene first. All
        /// of them pass the scene first to ObjectKey, so the key format is the same, but swapping
        /// the arguments here gives a different key.
        /// </summary>
        public static string CharacterPositionX(string name, string atScene) { return ObjectKey(atScene, name, "PositionX"); }
        public static string CharacterPositionY(string name, string atScene) { return ObjectKey(atScene, name, "PositionY"); }
        public static string CharacterPositionZ(string name, string atScene) { return ObjectKey(atScene, name, "PositionZ"); }
        public static string CharacterFaceDirectionRight(string atScene, string name) { return ObjectKey(atScene, name, "FaceDirectionRight"); }

        public static string TwoWayInteractionObjectActive(string atScene, string name) { return ObjectKey(atScene, name, "Active"); }
        public static string TwoWayInteractionObjectActionIndex(string atScene, string name) { return ObjectKey(atScene, name, "ActionIndex"); }
        public static string TwoWayInteractionObjectActionType(string atScene, string name) { return ObjectKey(atScene, name, "ActionType"); }
        public static string MissionObjectObjectMissionId(string atScene, string name) { return ObjectKey(atScene, name, "MissionId"); }
        public static string MissionObjectComplete(string atScene, string name) { return ObjectKey(atScene, name, "MissionComplete"); }
        public static string DoorLock(string atScene, string name) { return ObjectKey(atScene, name, "DoorLock"); }

        public static string SavedObjectPositionX(string atScene, string name) { return ObjectKey(atScene, name, "SavedPositionX"); }
        public static string SavedObjectPositionY(string atScene, string name) { return ObjectKey(atScene, name, "SavedPositionY"); }
        public static string SavedObjectPositionZ(string atScene, string name) { return ObjectKey(atScene, name, "SavedPositionZ"); }
        public static string SavedObjectActive(string atScene, string name) { return ObjectKey(atScene, name, "SavedActive"); }

        /// <summary>
        /// Keyed by scene alone, so each scene holds one value.
        /// </summary>
        public static string CurrentBlock(string atScene) { return "CurrentBlock_" + atScene; }
        public static string CameraOrthographicSize(string atScene) { return "CameraOrthographicSize_" + atScene; }
        public static string CameraTarget(string atScene) { return "CameraTarget_" + atScene; }
        #endregion

        #region Character Equipment
        /// <summary>
        /// The index separates a character's equipment entries, so Hero with index 2 gives
        /// Equip_Hero_2_Slot; Slot, Sprite and Rotation of one index share the middle part.
        /// </summary>
        public static string EquipItemSlot(string characterName, int index) { return string.Format("Equip_{0}_{1}_Slot", characterName, index); }
        public static string EquipItemSprite(string characterName, int index) { return string.Format("Equip_{0}_{1}_Sprite", characterName, index); }
        public static string EquipItemRotation(string characterName, int index) { return string.Format("Equip_{0}_{1}_Rotation", characterName, index); }
        public static string EquipCount(string characterName) { return "EquipCount_" + characterName; }
        public static string CharacterSkin(string characterName) { return "CharacterSkin_" + characterName; }
        #endregion

        private static string ObjectKey(string atScene, string name, string value)
        {
            // For example, scene Park, object Door and field Active give Park_Door_Active.
            return string.Format("{0}_{1}_{2}", atScene, name, value);
        }
    }
}
