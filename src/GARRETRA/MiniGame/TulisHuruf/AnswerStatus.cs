/*
 * Exposes the background and image of one answer status entry through read-only properties; the
 * required Animator lets callers animate it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf {
    [RequireComponent(typeof(Animator))]
    public class AnswerStatus : MonoBehaviour {

        [SerializeField]
        private Image _answerBackground;
        [SerializeField]
        private Image _answerImage;

        public Image AnswerBackground {
            get {
                return _answerBackground;
            }
        }

        public Image AnswerImage {
            get {
                return _answerImage;
            }
        }
    }
}
