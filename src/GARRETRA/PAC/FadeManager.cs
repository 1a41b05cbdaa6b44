/*
 * A singleton holding two fade screen canvases, one top and one bottom. Fade picks one by the top
 * flag and hands it the alpha, duration, color, optional sprite and optional callback unchanged.
 */
using com.kleberswf.lib.core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class FadeManager : Singleton<FadeManager>
    {
        [SerializeField]
        private FadeScreenCanvas _fadeScreenTop;
        [SerializeField]
        private FadeScreenCanvas _fadeScreenBottom;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _fadeScreenTop = null;
            _fadeScreenBottom = null;
        }

        public void Fade(bool top, float targetAlpha, float duration, Color fadeColor, Sprite fadeSprite = null, TweenCallback action = null)
        {
            // Only the chosen canvas is touched; the other keeps whatever fade it has.
            FadeScreenCanvas fadeScreen = top ? _fadeScreenTop : _fadeScreenBottom; 
            fadeScreen.Fade(targetAlpha, duration, fadeColor, fadeSprite, action);
        }
    }
}
