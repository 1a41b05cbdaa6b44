/*
 * Level selection screen controller: switches to landscape on start and loads the MainMenu scene
 * synchronously when Back is called.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace GARRETRA
{
    public class SelectLevelManager : MonoBehaviour
    {
        [SerializeField]
        private AudioDetail _bgm;

        // Use this for initialization
        private void Start()
        {
            ScreenManager.ChangeScreenToLandscape();
        }

        private void OnDestroy()
        {
            _bgm = null;
        }

        public void Back()
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
