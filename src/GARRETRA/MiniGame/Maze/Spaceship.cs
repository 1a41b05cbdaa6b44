/*
 * Adds the ship's visuals and collision reactions on top of the shared player controller. Start
 * runs the base setup, then caches three Animators: the jet child, the death child and the ship's
 * own. OnTriggerEnter2D reacts to two tags. An "Obstacle" hit plays the death effects, freezes the
 * maze timer and ends the game two seconds later. A "Wall" hit zeroes all movement state and
 * replays the collide sound. PlayParticlesAndAnim copies the expand, shrink, slow and haste effect
 * states onto animator booleans and particle systems, and EndGame adds a one-time explosion before
 * handing off to the base sequence.
 */
using System.Collections;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Spaceship Player.
    /// </summary>
    public class Spaceship : PlayerController
    {
        [SerializeField]
        [Header("Spaceship Controller")]
        private GameObject _jetAnimationController;

        [SerializeField]
        private GameObject _deathAnimationController;

        [SerializeField]
        private GameObject _onDeathParticle;

        [SerializeField]
        private ParticleSystem _hasteParticle;

        [SerializeField]
        private ParticleSystem _slowParticle;

        // Set death animation duration
        private float _deathAnimationDuration = 3f;

        private Animator _jetAnimator;
        private Animator _deathAnimator;
        private Animator _shipAnimator;

        private float _repeatFallSFXInterval = 0.5f;

        protected override void Start()
        {
            // Call super class method
            base.Start();
                        
            // Get Animator
            _jetAnimator = _jetAnimationController.GetComponent<Animator>();
            
            // Get other components
            _deathAnimator = _deathAnimationController.GetComponent<Animator>();
            // Starts the death animator in the alive state; only an obstacle hit in
            // OnTriggerEnter2D sets IsDead to true.
            _deathAnimator.SetBool("IsDead", false);
            // The Animator on the ship itself drives the expand and shrink states, separate from
            // the jet child's speed states.
            _shipAnimator = GetComponent<Animator>();
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            // Call super class method
            base.OnTriggerEnter2D(other);

            // Obstacle branch: death animation, particle, collide sound and a frozen timer happen
            // at once, while the actual end of the game waits for the coroutine.
            if (other.gameObject.CompareTag("Obstacle"))
            {
                _deathAnimator.SetBool("IsDead", true);
                // Clears the base class's game-started flag at the moment of the hit.
                _isGameStarted = false;
                Instantiate(_onDeathParticle, transform.position, Quaternion.identity);
                Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.CollideSFX, false);
                MazeGameManager.Instance.FreezeTimer();
                // The two-second delay leaves the death animation and particle time to show before
                // the base end-of-game logic runs.
                StartCoroutine(EndGameAfterSeconds(2f));
            }

            // Wall branch: braking, saved velocity, moving flag and velocity are all cleared, and
            // the target position is snapped to where the ship stands, so no stale target is kept.
            if (other.gameObject.CompareTag("Wall"))
            {
                _shouldBrake = false;
                _isVelocitySaved = false;
                _isMoving = false;
                player.velocity = Vector2.zero;
                _targetPlayerPos = transform.position;
                transform.position = _targetPlayerPos;

                // Go ahead and stop sounds
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.MoveSFX);
                // The collide sound is stopped before it is played again, so repeated wall hits
                // restart it instead of layering copies.
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.CollideSFX);

                // Play collide sound
                Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.CollideSFX, false);
            }
        }

        /// <summary>
        /// Drops the cached scene references after the base cleanup has run.
        /// </summary>
        protected override void OnDestroy()
        {
            // Call super class method
            base.OnDestroy();
                        
            _jetAnimationController = null;
            _deathAnimationController = null;
            _onDeathParticle = null;
            _jetAnimator = null;
            _deathAnimator = null;
            _shipAnimator = null;
        }

        protected override IEnumerator EndGame()
        {

            // _isParticlePlayed makes the jet hide, explosion and destroyed sound happen once,
            // even if EndGame is entered again.
            if(!_isParticlePlayed)
            {
                _jetAnimationController.SetActive(false);
                Instantiate(_onDeathParticle, transform.position, Quaternion.identity);

                // Play destroyed sound effect
                Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.DestroyedSFX, false);
                _isParticlePlayed = true;
            }
            
            // The base enumerator is returned unchanged, so the timing of the end sequence is the
            // base class's.
            return base.EndGame();
        }

        /// <summary>
        /// Mirrors effect state onto visuals. The ship animator gets expand and shrink, and the jet
        /// animator gets IsMoving from any nonzero velocity plus the speed flags.
        /// </summary>
        protected override void PlayParticlesAndAnim()
        {
            // Play expand and contract anims
            _shipAnimator.SetBool("ExpandActive", _expand.IsActive);
            _shipAnimator.SetBool("ShrinkActive", _shrink.IsActive);


            // Play Ship Movement Anims
            if (player.velocity != Vector2.zero)
            {
                _jetAnimator.SetBool("IsMoving", true);
            }
            else 
            {
                _jetAnimator.SetBool("IsMoving", false);
            }

            // Play Ship Speed Change Anims
            if (_slow.IsActive || _haste.IsActive)
            {
                if (_slow.IsActive)
                {
                    _jetAnimator.SetBool("IsSpeedUp", false);
                    _jetAnimator.SetBool("IsSpeedDown", true);

                    // Play Slow Particles
                    if (!_slowParticle.isPlaying)
                    {
                        _slowParticle.Play();
                    }
                }
                else
                {
                    _jetAnimator.SetBool("IsSpeedDown", false);

                    // Stop Slow Particles
                    if (_slowParticle.isPlaying)
                    {
                        _slowParticle.Stop();
                    }
                }

                if (_haste.IsActive)
                {
                    _jetAnimator.SetBool("IsSpeedDown", false);
                    _jetAnimator.SetBool("IsSpeedUp", true);

                    // Play Fast Particles
                    if (!_hasteParticle.isPlaying)
                    {
                        _hasteParticle.Play();
                    }
                }
                else
                {
                    _jetAnimator.SetBool("IsSpeedUp", false);

                    // Stop Fast Particles
                    if (_hasteParticle.isPlaying)
                    {
                        _hasteParticle.Stop();
                    }
                }
            }
            else
            {
                _jetAnimator.SetBool("IsSpeedDown", false);
                _jetAnimator.SetBool("IsSpeedUp", false);

                // Stop Particles
                if (_slowParticle.isPlaying)
                {
                    _slowParticle.Stop();
                }

                if (_hasteParticle.isPlaying)
                {
                    _hasteParticle.Stop();
                }
            }
        }
    }
}
