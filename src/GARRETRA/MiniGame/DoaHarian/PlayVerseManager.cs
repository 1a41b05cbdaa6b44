/*
 * Plays one verse's audio while giving a visual cue. The cue is a blue tint on _myImage when that
 * image is assigned, or a looping punch-scale pulse on the transform when it is not. A static flag
 * lets only one verse play at a time across all instances. While the clip plays, the background
 * music fades to 0.25 and then back to 0.5, and GameManager.PlayAliDoa is switched on and then
 * off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.DoaHarian 
{
    /// <summary>
    /// playing verse biasa
    /// </summary>
    public class PlayVerseManager : MonoBehaviour
    {
        [SerializeField] private AudioDetail _audioDetail;
        [SerializeField] private Image _myImage;

        [SerializeField] private Image _rightAnswer;
        [SerializeField] private Image _wrongAnswer;

        /// <summary>
        /// Static, so it is shared by every instance. Any instance's Awake clears it, so a flag
        /// left set by a destroyed instance mid-playback does not block later plays.
        /// </summary>
        private static bool _isPlaying = false;

        private Tween _pulseTween;

        public Image MyImage => _myImage;

        private void Awake()
        {
            if (_isPlaying) _isPlaying = false;

            // Builds the pulse once and keeps it paused for reuse: a punch of 0.1 on each axis
            // over 1 second, vibrato 0, elasticity 0, looping forever.
            _pulseTween = transform
                .DOPunchScale(Vector3.one * .1F, 1F, 0, 0F).SetLoops(-1).Pause();
        }

        private void OnDestroy()
        {
            _audioDetail = null;
            _myImage = null;
            _rightAnswer = null;
            _wrongAnswer = null;
            _pulseTween = null;
        }

        public void InitVerse(AudioDetail audio) { _audioDetail = audio; }
        /// <summary>
        /// This overload needs _myImage to be assigned.
        /// </summary>
        public void InitVerse(AudioDetail audio, Sprite verseSprite)
        {
            _audioDetail = audio;
            _myImage.sprite = verseSprite;
        }

        public void PlayVerse()
        {
            if (!_isPlaying)
            {
                _isPlaying = true;
                StartCoroutine(DoPlayVerse());
            }
        }

        public System.Collections.IEnumerator DoPlayVerse()
        {
            // Waits one frame before starting the cue.
            yield return null;

            if (_myImage)
            {
                _myImage.color = Color.blue;
                yield return StartCoroutine(PlayAudio());
                _myImage.color = Color.black;
            }
            else
            {
                _pulseTween.Play();
                yield return StartCoroutine(PlayAudio());
                // Rewinding after the pause returns the transform to its scale from before the
                // pulse.
                _pulseTween.Pause().Rewind();
            }

            _isPlaying = false;
        }

        public System.Collections.IEnumerator PlayAudio()
        {
            GameManager.Instance.PlayAliDoa(true);
            AudioManager.Instance.FadeBGM(.25F, .5F, null);
            AudioManager.Instance.PlaySFX(_audioDetail, false);

            // Waits for the clip's full length, so _audioDetail and its Clip must be set through
            // InitVerse or the inspector before playback.
            yield return new WaitForSeconds(_audioDetail.Clip.length);

            AudioManager.Instance.FadeBGM(.5F, .5F, null);
            GameManager.Instance.PlayAliDoa(false);
        }

        /// <summary>
        /// The right and wrong symbols are shown independently; DisableAllSymbol hides both.
        /// </summary>
        public void ShowRightSymbol() => _rightAnswer.enabled = true;
        public void ShowWrongSymbol() => _wrongAnswer.enabled = true;
        public void DisableAllSymbol()
        {
            _rightAnswer.enabled = false;
            _wrongAnswer.enabled = false;
        }
    }
}
