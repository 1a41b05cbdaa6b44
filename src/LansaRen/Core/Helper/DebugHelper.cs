namespace LansaRen.Core.Helper
{
    /// <summary>
    /// Debug helpers of the LansaRen library. The request classes only name it through a using
    /// alias and call nothing on it; logging goes through RenvetraDebug.
    /// </summary>
    public static class DebugHelper
    {
    }
}
