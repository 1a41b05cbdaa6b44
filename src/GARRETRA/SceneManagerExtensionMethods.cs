/*
 * Static helpers that move the game to another scene through the shared loading panel. Both
 * methods have the same body. They load GameData.NextSceneLoaded, or reload the active scene when
 * that name is null or empty, and always stop audio.
 */
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public static class SceneManagerExtensionMethods
    {
        #region Public Methods
        public static void GoToMainPanel()
        {
            if (string.IsNullOrEmpty(Singleton<GameData>.Instance.NextSceneLoaded))
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(SceneManager.GetActiveScene().name, true);
            }
            else
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(Singleton<GameData>.Instance.NextSceneLoaded, true);
            }
        }

        public static void GoToStory()
        {
            if (string.IsNullOrEmpty(Singleton<GameData>.Instance.NextSceneLoaded))
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(SceneManager.GetActiveScene().name, true);
            }
            else
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(Singleton<GameData>.Instance.NextSceneLoaded, true);
            }
        }
        #endregion
    }
}
