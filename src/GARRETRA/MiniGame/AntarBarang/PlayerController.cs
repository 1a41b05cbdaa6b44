/*
 * Moves the player ship from pointer input as a series of impulses. While the button is held, each
 * frame aims from the world origin's screen point toward the pointer, and FixedUpdate turns that
 * aim into a fresh impulse. After release the ship brakes toward a point slideDistance ahead of
 * the last aim and stops near it. Power Up and Obstacle triggers scale speed for the buff duration
 * and update GameManager's buff slot, and the jet animators and particles follow movement and
 * speed state. Everything idles while GameManager.Enabled is false.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.AntarBarang
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] protected Camera minigameCamera = default;
        [SerializeField] protected ParticleSystem swipeFX = default;
        /// <summary>
        /// Base impulse strength. initialSpeed keeps the original value, so buffs scale from it
        /// instead of compounding.
        /// </summary>
        [SerializeField] protected float speed = 3f;
        [SerializeField] protected AudioDetail onSpeedUpSFX = default;
        [SerializeField] protected AudioDetail onSpeedDownSFX = default;
        [SerializeField] protected Animator[] jetAnimators = default;
        [SerializeField] protected ParticleSystem[] jetParticles = default;

        protected Rigidbody2D rb;
        /// <summary>
        /// direction is the normalized aim shared by input, movement and rotation; targetPlayerPos
        /// is the point braking aims at.
        /// </summary>
        protected Vector3 initialInputPos, targetInputPos, targetPlayerPos, direction;
        /// <summary>
        /// Player position relative to the camera, refreshed in LateUpdate and added to the
        /// pointer's world position when placing the swipe effect.
        /// </summary>
        protected Vector3 offset;
        /// <summary>
        /// How far ahead of the player the braking target lies, and the divisor of the braking
        /// ratio.
        /// </summary>
        protected float slideDistance = 5f;
        /// <summary>
        /// Velocity captured on the first braking step, used as the upper end of the braking
        /// interpolation.
        /// </summary>
        protected Vector2 currentVelocity;
        protected float lerpValue;
        /// <summary>
        /// Seconds left on the current speed change; it goes negative on expiry, which restores
        /// normal speed.
        /// </summary>
        protected float buffRemaining;
        protected float initialSpeed;

        protected bool swipeDetected, isMoving;
        protected bool velocitySaved;
        protected bool shouldBrake;
        protected bool speedUp, speedDown;

        protected void Start()
        {
            rb = GetComponent<Rigidbody2D>();

            swipeDetected = false;
            shouldBrake = true;
            isMoving = false;
            velocitySaved = false;

            initialSpeed = speed;

            // Replaces the prefab reference with a scene instance, which stays stopped until the
            // first press.
            swipeFX = Instantiate(swipeFX);
            swipeFX.Stop(true);
        }

        protected void Update()
        {
            if (GameManager.Instance.Enabled)
            {
                //Rotate player sprite to move direction
                if (rb.velocity != Vector2.zero)
                {
                    // Eases the sprite's up axis toward the aim; at 60 frames per second each
                    // frame moves it about a sixth of the way.
                    transform.up = Vector3.Lerp(transform.up, direction, Time.deltaTime * 10);
                }

                //Don't check user input if game is completed
                if (!GameManager.Instance.GameCompleted)
                {
                    // Input is ignored once every goal is delivered, but movement already under
                    // way still brakes in FixedUpdate.
                    Touch();
                }
                else
                {
                    swipeFX.Stop(true);
                }

                CheckSpeedState();
                CheckAnimStateAndParticles();
            }
            else
            {
                swipeFX.Stop(true);
            }
        }

        protected void FixedUpdate()
        {
            if (GameManager.Instance.Enabled)
            {
                if (swipeDetected)
                {
                    MovePlayer();
                }
                else if (isMoving)
                {
                    // With no new input the ship brakes on every physics step; velocity is
                    // captured only on the first step, so the interpolation keeps a fixed upper
                    // end.
                    shouldBrake = true;

                    if (!velocitySaved)
                    {
                        currentVelocity = rb.velocity;
                        velocitySaved = true;
                    }

                    StopPlayer();
                }
            }
            else
            {
                if (isMoving)
                {
                    // While the game is not Enabled, the ship halts at once instead of braking.
                    rb.velocity = Vector2.zero;
                    isMoving = false;
                }
            }
        }

        protected void LateUpdate()
        {
            if (GameManager.Instance.Enabled)
            {
                // z is left at 0, so the swipe effect keeps its own depth when the offset is
                // added.
                offset = new Vector3(transform.position.x - minigameCamera.transform.position.x,
                    transform.position.y - minigameCamera.transform.position.y);
            }
        }

        private void OnDestroy()
        {
            minigameCamera = null;
            swipeFX = null;
            onSpeedUpSFX = null;
            onSpeedDownSFX = null;
            jetAnimators = null;
            jetParticles = null;
            rb = null;
        }

        /// <summary>
        /// Each trigger resets the timer to the shared BuffDuration and cancels the other effect,
        /// so the latest contact decides the speed.
        /// </summary>
        protected void OnTriggerEnter2D(Collider2D other)
        {
            //add speed effect when player trigger with powerup
            if (other.gameObject.CompareTag("Power Up"))
            {
                speedUp = true;
                speedDown = false;
                buffRemaining = GameManager.Instance.BuffDuration;
                GameManager.Instance.ActivateBuff();
                Singleton<AudioManager>.Instance.PlaySFX(onSpeedUpSFX, false);
            }

            //add speed down effect when player trigger with obstacle
            if (other.gameObject.CompareTag("Obstacle"))
            {
                speedDown = true;
                speedUp = false;
                buffRemaining = GameManager.Instance.BuffDuration;
                GameManager.Instance.ActivateDebuff();
                Singleton<AudioManager>.Instance.PlaySFX(onSpeedDownSFX, false);
            }
        }

        //check and set player's speed state, whether it is speedUp, speedDown or normal state
        protected void CheckSpeedState()
        {
            // speed only affects the next impulse: with an initialSpeed of 3, a buff gives 4.5 and
            // a debuff 1.5. The counter runs down only when Update calls this, which is only while
            // Enabled.
            if (buffRemaining >= 0f)
            {
                if (speedUp)
                {
                    speed = initialSpeed * 1.5f;

                    foreach (Animator anim in jetAnimators)
                    {
                        anim.SetBool("Speed Up", true);
                        anim.SetBool("Speed Down", false);
                    }
                }

                if (speedDown)
                {
                    speed = initialSpeed / 2f;

                    foreach (Animator anim in jetAnimators)
                    {
                        anim.SetBool("Speed Up", false);
                        anim.SetBool("Speed Down", true);
                    }
                }

                buffRemaining -= Time.deltaTime;
            }
            else
            {
                // On expiry, speed returns to the stored base value and both jet animator flags
                // are cleared.
                speed = initialSpeed;

                foreach (Animator anim in jetAnimators)
                {
                    anim.SetBool("Speed Up", false);
                    anim.SetBool("Speed Down", false);
                }
            }
        }

        protected void CheckAnimStateAndParticles()
        {
            //Check player animation state
            foreach (Animator anim in jetAnimators)
            {
                // Touch runs just before this in Update, so Moving is true on frames where the
                // button is pressed or held.
                anim.SetBool("Moving", swipeDetected);
            }

            //Check player thruster particle
            if (swipeDetected)
            {
                if (speedUp)
                {
                    foreach (ParticleSystem particle in jetParticles)
                    {
                        var emission = particle.emission;
                        emission.rate = new ParticleSystem.MinMaxCurve()
                        {
                            constantMax = 150f
                        };
                    }
                }
                else if (speedDown)
                {
                    foreach (ParticleSystem particle in jetParticles)
                    {
                        var emission = particle.emission;
                        emission.rate = new ParticleSystem.MinMaxCurve()
                        {
                            constantMax = 20f
                        };
                    }
                }
                else
                {
                    foreach (ParticleSystem particle in jetParticles)
                    {
                        var emission = particle.emission;
                        emission.rate = new ParticleSystem.MinMaxCurve()
                        {
                            constantMax = 80f
                        };
                    }
                }
            }
            else
            {
                foreach (ParticleSystem particle in jetParticles)
                {
                    var emission = particle.emission;
                    emission.rate = new ParticleSystem.MinMaxCurve()
                    {
                        constantMax = 10f
                    };
                }
            }
        }

        //check user input
        protected void Touch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The aim runs from the world origin's screen position to the pointer, not from
                // where the press began. A pointer exactly on that point gives a zero vector and
                // leaves swipeDetected unchanged.
                initialInputPos = minigameCamera.WorldToScreenPoint(Vector3.zero);
                targetInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                direction = new Vector3(targetInputPos.x - initialInputPos.x, targetInputPos.y - initialInputPos.y).normalized;

                if (direction.sqrMagnitude > 0)
                {
                    swipeDetected = true;
                    velocitySaved = false;
                    // Braking target slideDistance units along the aim; for example, 5 units to
                    // the right of the player when the pointer is right of the origin.
                    targetPlayerPos = transform.position + (direction * slideDistance);
                }

                // The first press activates the effect instance; later presses replay it.
                if (!swipeFX.gameObject.activeInHierarchy)
                {
                    swipeFX.gameObject.SetActive(true);
                }
                else
                {
                    swipeFX.Play(true);
                }
            }

            // GetMouseButton is also true on the press frame, so the aim is computed there too.
            // Holding re-aims every frame and keeps the impulses coming.
            if (Input.GetMouseButton(0))
            {
                initialInputPos = minigameCamera.WorldToScreenPoint(Vector3.zero);
                targetInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                direction = new Vector3(targetInputPos.x - initialInputPos.x, targetInputPos.y - initialInputPos.y).normalized;

                if (direction.sqrMagnitude > 0)
                {
                    swipeDetected = true;
                    velocitySaved = false;
                    targetPlayerPos = transform.position + (direction * slideDistance);
                }

                Vector3 mousePosition = minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                mousePosition.z = swipeFX.gameObject.transform.position.z;
                // Places the effect at the pointer's world point, shifted by the player-to-camera
                // offset, at the effect's own depth.
                swipeFX.gameObject.transform.position = mousePosition + offset;
            }

            if (Input.GetMouseButtonUp(0))
            {
                swipeFX.Stop(true);
            }
        }

        protected void MovePlayer()
        {
            // Zeroing first means each impulse sets the velocity to speed along direction divided
            // by mass, rather than adding to the previous velocity.
            rb.velocity = Vector2.zero;
            rb.AddForce(speed * direction, ForceMode2D.Impulse);
            swipeDetected = false;

            if (!isMoving)
            {
                isMoving = true;
            }
        }

        protected void StopPlayer()
        {
            if (shouldBrake)
            {
                // Ratio of remaining distance to slideDistance: 2.5 units left of 5 gives 0.5 and
                // half the saved velocity. Vector2.Lerp clamps the ratio, so at or beyond
                // slideDistance the full saved velocity is kept.
                lerpValue = Vector3.Distance(transform.position, targetPlayerPos) / slideDistance;
                rb.velocity = Vector2.Lerp(Vector2.zero, currentVelocity, lerpValue);
            }

            // Stops once speed is at most 0.2 or the player is within 0.1 of the target. Clearing
            // shouldBrake skips the braking step until FixedUpdate sets it again.
            var shouldStop =
                    Vector2.Distance(rb.velocity, Vector2.zero) <= 0.2 ||
                    Vector2.Distance(transform.position, targetPlayerPos) <= 0.1;

            if (shouldStop)
            {
                shouldBrake = false;
                velocitySaved = false;
                isMoving = false;
                rb.velocity = Vector2.zero;
            }
        }
    }
}
