using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    /// <summary>
    /// Flies straight across the stage from StartPosition to EndPosition, then is gone. It is an
    /// "Obstacle": the ship that touches it is destroyed.
    /// </summary>
    public class Asteroid : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 5f;

        public Vector3 StartPosition { get; set; }
        public Vector3 EndPosition { get; set; }

        private void Update()
        {
            transform.position = Vector3.MoveTowards(transform.position, EndPosition, _speed * Time.deltaTime);

            if (transform.position == EndPosition)
            {
                Destroy(gameObject);
            }
        }
    }
}
