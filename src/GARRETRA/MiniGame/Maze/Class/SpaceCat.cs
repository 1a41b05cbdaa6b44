using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    /// <summary>
    /// The bonus: floats back and forth between StartPosition and EndPosition until the ship
    /// catches it.
    /// </summary>
    public class SpaceCat : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 2f;

        private bool _isGoingToEnd = true;

        public Vector3 StartPosition { get; set; }
        public Vector3 EndPosition { get; set; }

        private void Update()
        {
            Vector3 destination = _isGoingToEnd ? EndPosition : StartPosition;
            transform.position = Vector3.MoveTowards(transform.position, destination, _speed * Time.deltaTime);

            if (transform.position == destination)
            {
                _isGoingToEnd = !_isGoingToEnd;
            }
        }
    }
}
