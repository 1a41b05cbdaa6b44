/*
 * Title screen controller: switches to landscape on start and loads the Story scene synchronously
 * when StartGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class StartScreen : MonoBehaviour
    {

        [SerializeField]
        private AudioDetail _bgm;

        private void Start()
        {
            ScreenManager.ChangeScreenToLandscape();
        }

        public void StartGame()
        {
            SceneManager.LoadScene("Story");
        }
    }
}
