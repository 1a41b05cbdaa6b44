namespace Renvetra.Network
{
    /// <summary>
    /// A server broadcast heard by Discovery.
    /// </summary>
    public struct BroadcastMessage
    {
        /// <summary>
        /// Where the broadcast came from.
        /// </summary>
        public string Address;

        /// <summary>
        /// Chat server address and port written by the broadcasting server ("NULL" and 0 when it had no ChatServer).
        /// </summary>
        public string PacketAddress;
        public ushort Port;

        public string Data;
    }
}
