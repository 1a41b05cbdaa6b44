using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The player's character in an episode: walks to a point at a steady speed, facing the way it
    /// goes, raising dust puffs at its feet while it walks, and on reaching the walk target of a
    /// clicked object hands that object the player.
    /// </summary>
    public class PlayerController : Singleton<PlayerController>
    {
        [SerializeField]
        private float _speed = 3f;
        [SerializeField]
        private SpineCharacterController _character;
        [SerializeField]
        private float _dustInterval = 0.25f;

        private float _dustTimer;

        private TwoWayInteractionObject _clickedTarget;
        private Vector3 _destination;
        private bool _isWalking;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _character = null;
            _clickedTarget = null;
        }

        /// <summary>
        /// The object the walk is for; the previous one loses the player, who is leaving it. Null
        /// for a walk to a plain point.
        /// </summary>
        public void SetClickedTarget(TwoWayInteractionObject target)
        {
            if (_clickedTarget != null)
            {
                _clickedTarget.Player = null;
            }
            _clickedTarget = target;
        }

        /// <summary>
        /// Starts walking to the position; the character keeps its own depth (z).
        /// </summary>
        public void FindingPath(Vector3 position)
        {
            _destination = new Vector3(position.x, position.y, transform.position.z);
            if (_character != null && _destination.x != transform.position.x)
            {
                _character.FaceRight = _destination.x > transform.position.x;
            }
            _isWalking = true;
        }

        /// <summary>
        /// Stops the walk where the character stands.
        /// </summary>
        public void ArriveAtDestination()
        {
            _isWalking = false;
        }

        private void Update()
        {
            if (!_isWalking)
                return;

            _dustTimer -= Time.deltaTime;
            if (_dustTimer <= 0 && transform.position != _destination)
            {
                // A puff where the feet are, its particles scaled by the walking speed.
                _dustTimer = _dustInterval;
                WalkDustManager.Instance.SetDustSpeed(WalkDustManager.Instance.SpawnDust(transform.position), _speed);
            }
            transform.position = Vector3.MoveTowards(transform.position, _destination, _speed * Time.deltaTime);
            if (transform.position == _destination)
            {
                if (_clickedTarget != null)
                {
                    // The object sees the player in its next Update and runs its action.
                    _clickedTarget.Player = transform;
                }
                else
                {
                    ArriveAtDestination();
                }
            }
        }
    }
}
