namespace Renvetra.Onyx.Core.Messages.Responses
{
    /// <summary>
    /// The server's answer to a request: 0 when it was accepted, otherwise the error code the server gave
    /// (or the connection error type when no answer came).
    /// </summary>
    public class ServerResponseMessage
    {
        public int ErrorCode { get; private set; }

        public ServerResponseMessage(int errorCode)
        {
            ErrorCode = errorCode;
        }
    }
}
