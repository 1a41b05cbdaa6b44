namespace GARRETRA.MiniGame.DoaHarian
{
    /// <summary>
    /// A piece that grows while pressed and goes back to its size when let go.
    /// </summary>
    public interface IScalable
    {
        void ScaleUp();
        void ScaleDown();
    }
}
