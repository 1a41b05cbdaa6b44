using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.TulisHuruf {
    /// <summary>
    /// Runs one letter of the tracing game: each stroke of the letter is a set of dots, and once
    /// every stroke is traced the letter is judged right when each stroke went through its dots in
    /// order.
    /// </summary>
    public class TulisHurufManager : MonoBehaviour {
        [SerializeField]
        private List<SetOfDotCoordinator> _strokes;
        [SerializeField]
        private Huruf _huruf;
        [SerializeField]
        private AnswerStatus _answerStatus;
        [SerializeField]
        private Sprite _rightSprite;
        [SerializeField]
        private Sprite _wrongSprite;

        private static TulisHurufManager _instance;
        public static TulisHurufManager Instance {
            get {
                return _instance;
            }
        }

        private void Awake() {
            _instance = this;
        }

        private void Start() {
            DotHijaiyah.Reset();
            foreach (SetOfDotCoordinator stroke in _strokes) {
                stroke.SetUp();
            }
        }

        private void OnDestroy() {
            _strokes = null;
            _huruf = null;
            _answerStatus = null;
            _instance = null;
        }

        /// <summary>
        /// Called by a stroke when its last dot is visited; waits for the other strokes before
        /// showing the answer, and plays the letter's sound when it is right.
        /// </summary>
        public IEnumerator CheckCorrectness() {
            foreach (SetOfDotCoordinator stroke in _strokes) {
                if (!stroke.IsComplete) {
                    yield break;
                }
            }

            bool isRight = _strokes.TrueForAll(stroke => stroke.IsValid);
            _answerStatus.AnswerImage.sprite = isRight ? _rightSprite : _wrongSprite;
            _answerStatus.GetComponent<Animator>().Play("Show");
            yield return new WaitForSeconds(0.5f);

            if (isRight) {
                Singleton<AudioManager>.Instance.PlaySFX(_huruf.HurufAudio, false);
            }
        }
    }
}
