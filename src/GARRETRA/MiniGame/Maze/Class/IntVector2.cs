namespace GARRETRA.MiniGame.Maze.Class
{
    /// <summary>
    /// A cell of the maze grid: column x, row y.
    /// </summary>
    [System.Serializable]
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
