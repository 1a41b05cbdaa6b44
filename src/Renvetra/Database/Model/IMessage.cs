namespace Renvetra.Database.Model
{
    /// <summary>
    /// A chat network message: its UNET message type (see MsgConst).
    /// </summary>
    public interface IMessage
    {
        short MsgType { get; }
    }
}
