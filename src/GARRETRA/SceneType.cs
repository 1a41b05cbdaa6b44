namespace GARRETRA
{
    /// <summary>
    /// The kind of scene the child is in or came from. None is the default before any is set.
    /// </summary>
    public enum SceneType
    {
        None,
        PointAndClick,
        Comic,
        AR,
        ColoringAR
    }
}
