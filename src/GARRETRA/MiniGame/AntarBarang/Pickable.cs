/*
 * Gives a temporary pickup a limited lifetime. While the game is Enabled its time runs down, it
 * fades out over its last _fadeDuration seconds and then destroys itself; touching the Player
 * spawns the pickup effect and removes it at once.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.AntarBarang
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Pickable : MonoBehaviour
    {
        [SerializeField] private float _duration = default;
        [SerializeField] private float _fadeDuration = default;
        [SerializeField] private ParticleSystem _onPickupFX = default;

        private SpriteRenderer _sr;
        private float _fadeTimer;

        private void Start()
        {
            _sr = GetComponent<SpriteRenderer>();
            _fadeTimer = _fadeDuration;
        }

        private void Update()
        {
            if (GameManager.Instance.Enabled)
            {
                _duration -= Time.deltaTime;

                // Fade out selama fadeDuration
                if (_duration <= _fadeDuration)
                {
                    _fadeTimer -= Time.deltaTime;
                    _sr.color = new Color(1, 1, 1, _fadeTimer / _fadeDuration);
                }

                // Destroy jika sudah waktunya
                if (_duration <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }

        private void OnDestroy()
        {
            _onPickupFX = null;
            _sr = null;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Instantiate(_onPickupFX, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }
}
