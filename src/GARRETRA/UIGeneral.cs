/*
 * Holds the general UI pieces assigned in the Inspector, exposes some of them through properties,
 * and builds popups on demand under its holders. Touch loads the saved auto-dialog choice from
 * PlayerPrefs into GameData. The settings popup is loaded from Resources and wired to this
 * object's opened and closed events. It reports auto-dialog changes back here, where they are
 * written to GameData and to PlayerPrefs under the same key that Touch reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    [Prefab("UI General")]
    public class UIGeneral : Singleton<UIGeneral>
    {
        public PlayReminder Reminder { get { return _reminder; } }

        [SerializeField]
        private RectTransform _UIHolder;

        [SerializeField]
        private AchievementMenuManager _achievement;

        [SerializeField]
        private UIExit _exit;

        [SerializeField]
        private ConnectionManager _connection;

        [SerializeField]
        private SceneLoader _loading;

        [SerializeField]
        private PlayReminder _reminder;

        [SerializeField]
        [Header("Energi Kebaikan")]
        private UIEnergiKebaikan _energiKebaikanPrefab;

        [SerializeField]
        private RectTransform _energiKebaikanHolder;
        
        public AchievementMenuManager Achievement { get { return _achievement; } }
        public UIExit Exit { get { return _exit; } }
        public ConnectionManager Connection { get { return _connection; } set { _connection = value; } }
        public SceneLoader Loading { get { return _loading; } set { _loading = value; } }

        private UISetting _setting;

        /// <summary>
        /// Reads the stored flag with a default of 0 (off) when nothing is saved, so GameData
        /// matches what OnAutoDialogChanged last wrote.
        /// </summary>
        public override void Touch()
        {
            base.Touch();
            GameData.Instance.AutoDialog = PlayerPrefs.GetInt("AutoDialog", 0) == 1;
        }

        /// <summary>
        /// Each call creates a fresh instance. SetParent with false keeps the prefab's local layout
        /// rather than its world position. OnClosed is assigned before Open so the callback is
        /// already attached when the panel starts.
        /// </summary>
        public void OpenEnergiKebaikan(int energiKebaikan, int currentEnergiKebaikan, UnityAction OnClosed)
        {
            UIEnergiKebaikan ui = Instantiate<UIEnergiKebaikan>(_energiKebaikanPrefab);
            ui.transform.SetParent(_energiKebaikanHolder, false);
            ui.OnClosed = OnClosed;
            ui.Open(energiKebaikan, currentEnergiKebaikan);
        }

        [ContextMenu("Open Energi Kebaikan")]
        public void OpenEnergiKebaikanTest()
        {
            OpenEnergiKebaikan(100, 10000, null);
        }

        public UnityAction OnUISettingClosed;
        public UnityAction OnUISettingOpened;

        /// <summary>
        /// Each call loads and instantiates a new settings popup, and _setting keeps only the
        /// latest one. The delegates read OnUISettingOpened and OnUISettingClosed when they fire,
        /// so handlers assigned after this call still run. Init runs before the auto-dialog handler
        /// is attached and before the panel opens.
        /// </summary>
        public void OpenSettingPanel (bool isAutoDialogOn)
        {
            _setting = Resources.Load<UISetting>("UI/UI Setting");
            _setting = Instantiate(_setting);
            _setting.transform.SetParent(_UIHolder, false);
            _setting.OnOpened = delegate
            {
                if (OnUISettingOpened != null)
                    OnUISettingOpened();
            };
            _setting.OnClosed = delegate
            {
                if (OnUISettingClosed != null)
                    OnUISettingClosed();
            };
            _setting.Init();
            _setting.OnAutoDialogChanged = OnAutoDialogChanged;
            _setting.OpenSettingPanel(isAutoDialogOn);
        }

        private void OnAutoDialogChanged (bool isOn)
        {
            GameData.Instance.AutoDialog = isOn;
            PlayerPrefs.SetInt("AutoDialog", isOn ? 1 : 0);
            // Save writes the preference to disk at once instead of waiting for a normal
            // application exit.
            PlayerPrefs.Save();
        }
    }

}//namespace GARRETRA
