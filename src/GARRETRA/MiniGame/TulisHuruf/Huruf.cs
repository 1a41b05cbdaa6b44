/*
 * Exposes a letter's Image and its audio detail to other scripts through read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf {
    public class Huruf : MonoBehaviour {
        [SerializeField]
        private Image _hurufImage;

        [SerializeField]
        private AudioDetail _hurufAudio;

        public Image HurufImage {
            get {
                return _hurufImage;
            }
        }

        public AudioDetail HurufAudio {
            get {
                return _hurufAudio;
            }
        }
    }
}
