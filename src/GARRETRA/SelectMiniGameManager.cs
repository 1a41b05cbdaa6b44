/*
 * Mini game selection screen. It forces landscape in Awake and calls FadeOut in Start. The escape
 * key, which Unity also raises for the Android back button, fades back and then loads MainMenu2.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class SelectMiniGameManager : MonoBehaviour
    {

        [SerializeField]
        private Button[] _buttonList;

        // Use this for initialization
        void Awake()
        {
            ScreenManager.ChangeScreenToLandscape();
            Init();
        }

        void Start()
        {
            Singleton<FadeScreen>.Instance.FadeOut();
        }

        // Update is called once per frame
        void Update()
        {

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                BackToMainMenu();
            }
        }

        //Debug
        private void OnDestroy()
        {
            _buttonList = null;
        }

        private void Init()
        {
            LoadData();
        }

        private void LoadData()
        {
        }

        //Public Methods
        public void LoadGame(int id)
        {
        
        }

        public void BackToMainMenu()
        {
            StartCoroutine(DoBackToMainMenu());
        }

        private IEnumerator DoBackToMainMenu()
        {
            // Waits the number of seconds FadeIn returns before switching scenes. Each escape
            // press starts another such coroutine.
            yield return new WaitForSeconds(Singleton<FadeScreen>.Instance.FadeIn());
            SceneManager.LoadScene("MainMenu2");
        }
    }
}
