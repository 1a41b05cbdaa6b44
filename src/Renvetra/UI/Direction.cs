namespace Renvetra.UI
{
    /// <summary>
    /// Which side of the chat list a row sits on. None (0) means no row has been inserted yet.
    /// </summary>
    public enum Direction
    {
        None = 0,
        Incoming = 1,
        Outgoing = 2,
    }
}
