using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The character the child moves in an episode: FindingPath sends it walking to a point, and the
    /// object it was sent to reports the arrival, which stops it.
    /// </summary>
    public class PlayerController : Singleton<PlayerController>
    {
        [SerializeField] private float _speed = 3f;

        private Vector3 _destination;
        private bool _isWalking;
        private TwoWayInteractionObject _clickedTarget;

        public void SetClickedTarget(TwoWayInteractionObject target)
        {
            _clickedTarget = target;
        }

        /// <summary>
        /// Walks in a straight line; the depth (z) stays the character's own.
        /// </summary>
        public void FindingPath(Vector3 destination)
        {
            _destination = new Vector3(destination.x, destination.y, transform.position.z);
            _isWalking = true;
        }

        public void ArriveAtDestination()
        {
            _isWalking = false;
            _clickedTarget = null;
        }

        private void Update()
        {
            if (!_isWalking) return;
            transform.position = Vector3.MoveTowards(transform.position, _destination, _speed * Time.deltaTime);
            if (transform.position == _destination) _isWalking = false;
        }
    }
}
