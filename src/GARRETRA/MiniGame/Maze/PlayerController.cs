using System.Collections;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// The sounds of the player's ship.
    /// </summary>
    [System.Serializable]
    public class PlayerSFX
    {
        public AudioDetail MoveSFX;
        public AudioDetail CollideSFX;
        public AudioDetail DestroyedSFX;
        public AudioDetail CollectSFX;
    }

    /// <summary>
    /// The effect of a pick-up: active for Duration seconds from the last pick-up.
    /// </summary>
    [System.Serializable]
    public class PowerUpEffect
    {
        [SerializeField] private float _duration = 5f;
        private float _remaining;

        public bool IsActive { get { return _remaining > 0f; } }

        public void Activate() { _remaining = _duration; }

        public void Deactivate() { _remaining = 0f; }

        public void Tick(float deltaTime)
        {
            if (_remaining > 0f)
            {
                _remaining -= deltaTime;
            }
        }
    }

    /// <summary>
    /// Tap steering of the maze player: a tap sends it toward the tapped point, and it glides
    /// slideDistance units, braking as it nears the end. Input is read only while the game timer
    /// runs. Goals ("Goal"), the bonus ("Bonus") and the power ups ("Haste", "Slow", "Expand",
    /// "Shrink") are taken on contact; a haste and a slow cancel each other, so do expand and
    /// shrink.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerController : MonoBehaviour
    {
        [SerializeField]
        [Header("Player Controller")]
        protected float _speed = 8f;

        [SerializeField]
        protected float _slideDistance = 5f;

        [SerializeField]
        protected PlayerSFX _playerSFX = new PlayerSFX();

        [SerializeField]
        protected PowerUpEffect _haste = new PowerUpEffect();

        [SerializeField]
        protected PowerUpEffect _slow = new PowerUpEffect();

        [SerializeField]
        protected PowerUpEffect _expand = new PowerUpEffect();

        [SerializeField]
        protected PowerUpEffect _shrink = new PowerUpEffect();

        protected Rigidbody2D player;
        protected Vector3 _targetPlayerPos;
        protected Vector2 _savedVelocity;

        protected bool _isGameStarted;
        protected bool _isMoving;
        protected bool _shouldBrake;
        protected bool _isVelocitySaved;
        protected bool _isParticlePlayed;

        private Vector3 _initialScale;

        protected virtual void Start()
        {
            player = GetComponent<Rigidbody2D>();
            _initialScale = transform.localScale;
            _targetPlayerPos = transform.position;
            _isGameStarted = true;
        }

        protected virtual void Update()
        {
            if (!_isGameStarted || !MazeGameManager.Instance.GetTimerStatus())
            {
                return;
            }

            _haste.Tick(Time.deltaTime);
            _slow.Tick(Time.deltaTime);
            _expand.Tick(Time.deltaTime);
            _shrink.Tick(Time.deltaTime);
            transform.localScale = _initialScale * (_expand.IsActive ? 1.5f : _shrink.IsActive ? 0.5f : 1f);

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 direction = new Vector3(pointer.x - transform.position.x, pointer.y - transform.position.y).normalized;

                if (direction.sqrMagnitude > 0f)
                {
                    float speed = _speed * (_haste.IsActive ? 1.5f : _slow.IsActive ? 0.5f : 1f);
                    player.velocity = direction * speed;
                    _targetPlayerPos = transform.position + direction * _slideDistance;
                    _isMoving = true;
                    _shouldBrake = true;
                    _isVelocitySaved = false;
                    Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.MoveSFX);
                }
            }

            PlayParticlesAndAnim();
        }

        /// <summary>
        /// Brakes from the velocity the tap gave: the nearer the target, the slower.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (!_isMoving)
            {
                return;
            }

            if (!_isVelocitySaved)
            {
                _savedVelocity = player.velocity;
                _isVelocitySaved = true;
            }

            if (_shouldBrake)
            {
                float lerpValue = Vector3.Distance(transform.position, _targetPlayerPos) / _slideDistance;
                player.velocity = Vector2.Lerp(Vector2.zero, _savedVelocity, lerpValue);
            }

            if (player.velocity.magnitude <= 0.2f || Vector3.Distance(transform.position, _targetPlayerPos) <= 0.1f)
            {
                _shouldBrake = false;
                _isVelocitySaved = false;
                _isMoving = false;
                player.velocity = Vector2.zero;
            }
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            GameObject item = other.gameObject;

            if (item.CompareTag("Goal"))
            {
                MazeGameManager.Instance.AddGoalItem();
            }
            else if (item.CompareTag("Bonus"))
            {
                MazeGameManager.Instance.AddBonusItem();
            }
            else if (item.CompareTag("Haste"))
            {
                _slow.Deactivate();
                _haste.Activate();
            }
            else if (item.CompareTag("Slow"))
            {
                _haste.Deactivate();
                _slow.Activate();
            }
            else if (item.CompareTag("Expand"))
            {
                _shrink.Deactivate();
                _expand.Activate();
            }
            else if (item.CompareTag("Shrink"))
            {
                _expand.Deactivate();
                _shrink.Activate();
            }
            else
            {
                return;
            }

            Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.CollectSFX, false);
            Destroy(item);
        }

        protected virtual void OnDestroy()
        {
            player = null;
            _playerSFX = null;
        }

        /// <summary>
        /// The player is out: it stops and the game ends.
        /// </summary>
        protected virtual IEnumerator EndGame()
        {
            _isGameStarted = false;
            _isMoving = false;
            player.velocity = Vector2.zero;
            MazeGameManager.Instance.EndGame();
            yield break;
        }

        protected IEnumerator EndGameAfterSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            yield return StartCoroutine(EndGame());
        }

        /// <summary>
        /// Called every frame of play so the look follows the movement and the power ups.
        /// </summary>
        protected virtual void PlayParticlesAndAnim()
        {
        }
    }
}
