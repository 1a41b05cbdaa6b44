using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    public class StageWall : MonoBehaviour
    {
        /// <summary>
        /// Grid cell this wall occupies in the maze.
        /// </summary>
        private IntVector2 _coordinate;

        public IntVector2 Coordinate
        {
            get { return _coordinate; }
            set { _coordinate = value; }
        }

        // Use this for initialization
        void Start () 
        {
        }
        
        // Update is called once per frame
        void Update () 
        {
        }
    }
}
