/*
 * Gives play and stop controls for two particle effects on a card, a shine and a trail, which
 * callers switch on and off independently; the sprite and animator fields are only cleared on
 * destroy here.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class UIKartuKebaikanEffect : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _sprite;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ParticleSystem _shine;
        [SerializeField]
        private ParticleSystem _trail;

        private void OnDestroy()
        {
            _sprite = null;
            _animator = null;
            _shine = null;
            _trail = null;
        }

        public void ShowShine()
        {
            _shine.Play();
        }
        public void StopShine()
        {
            _shine.Stop();
        }
        public void ShowTrailer()
        {
            _trail.Play();
        }
        public void StopTrailer()
        {
            _trail.Stop();
        }
    }
}
