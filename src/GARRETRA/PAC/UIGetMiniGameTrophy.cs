/*
 * Label for a mini-game trophy. InitView writes the title after a fixed prefix and wraps it in a
 * rich-text size tag of 55.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIGetMiniGameTrophy : MonoBehaviour
    {
        [SerializeField] private Text _miniGameTitle;

        private void OnDestroy()
        {
            _miniGameTitle = null;
        }

        public void InitView(string miniGameTitle)
        {
            _miniGameTitle.text = "Minigame <size=55>" + miniGameTitle + "</size>";
        }
    }
}
