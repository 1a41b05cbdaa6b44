namespace GARRETRA
{
    /// <summary>
    /// The mission state GameData keeps between scenes (no member of it is read).
    /// </summary>
    [System.Serializable]
    public class PlayerMissionInfo
    {
    }
}
