namespace GARRETRA
{
    /// <summary>
    /// The mission state GameData keeps between scenes; nothing reads a member of it yet.
    /// </summary>
    [System.Serializable]
    public class PlayerMissionInfo
    {
    }
}
