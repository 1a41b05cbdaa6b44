using com.kleberswf.lib.core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Screen-wide fade between scenes: FadeIn covers the screen, FadeOut uncovers it.
    /// </summary>
    public class FadeScreen : Singleton<FadeScreen>
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private float _duration = 0.5f;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _image = null;
        }

        public void FadeOut()
        {
            _image.DOFade(0f, _duration);
        }

        /// <summary>
        /// Returns the fade's duration, so the caller can wait for the screen to be covered.
        /// </summary>
        public float FadeIn()
        {
            _image.DOFade(1f, _duration);
            return _duration;
        }
    }
}
