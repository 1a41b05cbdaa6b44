/*
 * Startup screen that prepares the device and picks the next step from a server version check.
 * Awake sets up the panels and buttons, does a one-time PlayerPrefs reset and sets the background
 * download flag from the OS string. Start sets the resolution from system memory and runs
 * VersionManager.CheckVersion, assigning OnVersionChecked first so the result is received.
 * OnVersionChecked then loads the main scene, opens the shared connection dialog (whose retry
 * reruns the check) or shows the maintenance panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Talaan;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class SplashScreenManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _outDatedPanel;

        [SerializeField]
        private GameObject _maintenancePanel;

        [SerializeField]
        private Button _updateBtn;

        [SerializeField]
        private Button _forceExitBtn;

        private VersionManager _versionManager;

        // Use this for initialization
        void Awake()
        {
            UnityEngine.EventSystems.StandaloneInputModule st = FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>();
            // FindObjectOfType returns null when the scene has no StandaloneInputModule, so the
            // scene must contain one or this line throws.
            st.forceModuleActive = true;

            _outDatedPanel.SetActive(false);
            _maintenancePanel.SetActive(false);

            _updateBtn.onClick.AddListener(() => { UpdateApp(); });
            _forceExitBtn.onClick.AddListener(() => { Application.Quit(); });

            _versionManager = GetComponent<VersionManager>();

            Singleton<LoginManager>.Instance.Touch();
            GetVersion();

            // Runs only while the ResetData key is absent: every stored preference is wiped, then
            // the key is saved so later launches skip this.
            if (!PlayerPrefs.HasKey("ResetData"))
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetInt("ResetData", 1);
                PlayerPrefs.Save();
            }

            Screen.fullScreen = true;
        }

        void Start()
        {
            Singleton<AnalyticsManager>.Instance.CurrentPage("SplashScreen");
            // Cleared on each start, so only a NeedUpdate result from this check sets it to 1.
            PlayerPrefs.SetInt("UpdateRequired", 0);
            _versionManager.OnVersionChecked = OnVersionChecked;

            Singleton<UIGeneral>.Instance.Connection.OnRetry = () => { StartCoroutine(_versionManager.CheckVersion()); };

            StartCoroutine(_versionManager.CheckVersion());
            SetResolution();

            Reporter[] reporterList = FindObjectsOfType<Reporter>(); 
            if (reporterList != null)
            {
                foreach (Reporter reporter in reporterList)
                    Destroy(reporter.gameObject);
            }

        }


        void GetVersion()
        {
            try
            {
                string operatingSystem = SystemInfo.operatingSystem;
                string[] deviceArray = operatingSystem.Split(' ');
                Debug.LogFormat("version string : {0}", operatingSystem);
                // Needs a fifth space-separated token whose second '-' part is a number. A token
                // X-22 gives 22 and turns background download on, while X-21 turns it off. Fewer
                // tokens, or a token that fails to split or parse, sets the flag on.
                if (deviceArray.Length > 4)
                {
                    string[] split = deviceArray[4].Split('-');
                    int version = int.Parse(split[1]);

                    Settings.ActiveDownloadBackgroundEpisode = version > 21;

                    Debug.LogFormat("version : {0}", version);
                }
                else
                    Settings.ActiveDownloadBackgroundEpisode = true;
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("failed parse version : {0}", e.Message);
                Settings.ActiveDownloadBackgroundEpisode = true;
            }
        }

        void SetResolution()
        {
            int ram = SystemInfo.systemMemorySize;
            Debug.LogFormat("Memory Size : {0}", ram);
            Debug.LogFormat("Current res : {0}, {1}", Screen.width, Screen.height);
            int width = ram > Settings.TargetRAM ? Settings.TargetWidth : Settings.LowTargetWidth;

            int height = CalculateTargetHeight(width);

            Debug.LogFormat("Changed res : {0}, {1}", width, height);
            Screen.SetResolution(width, height, true);
        }

        int CalculateTargetHeight(int targetWidth)
        {
            float ratio = (float)Screen.height / (float)Screen.width;
            int height = (int)(targetWidth * ratio);
            // Rounds up to the next multiple of 4, and a height already divisible by 4 still gains
            // 4. A 1920 by 1080 screen at width 1280 gives 720, then 724; at width 800 it gives
            // 450, then 452.
            height = height + 4 - (height % 4);
            return height;
        }

        void OnDisable()
        {
            // The connection dialog is shared, so its retry callback is cleared to stop it
            // restarting a check through this object once disabled.
            Singleton<UIGeneral>.Instance.Connection.OnRetry = null;
        }

        void OnDestroy()
        {
            _outDatedPanel = null;
            _updateBtn = null;
            _versionManager = null;
        }

        private void UpdateApp()
        {
            Singleton<AudioManager>.Instance.PlaySFX("select");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
            Application.Quit();
        }

        private void OnVersionChecked(VersionManager.VersionErrorType errorType)
        {
            switch (errorType)
            {
                case VersionManager.VersionErrorType.None:
                    Singleton<UIGeneral>.Instance.Loading.LoadScene("MainMenuARStandalone", true);
                    _outDatedPanel.SetActive(false);
                    break;

                // Still enters the main scene; the need to update is only recorded in PlayerPrefs.
                case VersionManager.VersionErrorType.NeedUpdate:
                    Singleton<UIGeneral>.Instance.Loading.LoadScene("MainMenuARStandalone", true);
                    PlayerPrefs.SetInt("UpdateRequired", 1);
                    break;

                case VersionManager.VersionErrorType.ConnectionError:
                    Singleton<UIGeneral>.Instance.Connection.Open(false);
                    break;

                // The only case that neither loads a scene nor opens the connection dialog.
                case VersionManager.VersionErrorType.MaintenanceMode:
                    _outDatedPanel.SetActive(false);
                    _maintenancePanel.SetActive(true);
                    break;

                default:
                    Singleton<UIGeneral>.Instance.Connection.Open(false);
                    break;
            }
        }
    }
}
