namespace LansaRen.Core.Util
{
    /// <summary>Layer of a request envelope whose checksum is checked: app (bottom), registration (middle), auth (top).</summary>
    public enum CheckLevel
    {
        Bottom,
        Middle,
        Top
    }
}
