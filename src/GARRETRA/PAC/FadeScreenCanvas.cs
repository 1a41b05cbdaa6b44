using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    /// <summary>
    /// A full-screen image over the scene whose alpha is tweened to fade the view out or in.
    /// </summary>
    public class FadeScreenCanvas : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        private Tween _tween;
        private bool _isFading;

        public bool IsFading
        {
            get { return _isFading; }
        }

        private void OnDestroy()
        {
            _image = null;
            _tween = null;
        }

        /// <summary>
        /// Fades in the image's current colour.
        /// </summary>
        public void Fade(float targetAlpha, float duration, TweenCallback action)
        {
            Fade(targetAlpha, duration, _image.color, null, action);
        }

        /// <summary>
        /// Takes the colour (its alpha is kept from the current one) and the sprite when given, then
        /// tweens the alpha; a zero duration sets it at once. A new fade stops the one running, whose
        /// action then never runs.
        /// </summary>
        public void Fade(float targetAlpha, float duration, Color fadeColor, Sprite fadeSprite = null, TweenCallback action = null)
        {
            if (_tween != null)
            {
                _tween.Kill();
                _tween = null;
            }

            fadeColor.a = _image.color.a;
            _image.color = fadeColor;
            if (fadeSprite != null)
            {
                _image.sprite = fadeSprite;
            }

            if (duration <= 0)
            {
                fadeColor.a = targetAlpha;
                _image.color = fadeColor;
                _isFading = false;
                if (action != null)
                    action();
                return;
            }

            _isFading = true;
            _tween = _image.DOFade(targetAlpha, duration).OnComplete(() =>
            {
                _isFading = false;
                _tween = null;
                if (action != null)
                    action();
            });
        }
    }
}
