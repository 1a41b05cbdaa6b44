/*
 * Carries one chat line over UNET as a message: the sender's byte id and the text are written and
 * then read back in the same order, so Serialize and Deserialize must change together.
 */
using UnityEngine.Networking;

namespace Renvetra.Database.Model
{
    public class ChatMessage : MessageBase, IMessage
    {
        public ChatMessage() : this(0, null) { }
        
        public ChatMessage(byte userId, string text)
        {
            Data = new Chat(userId, text);
        }

        public static short Type => MsgConst.Chat;
        
        public Chat Data { get; private set; }

        public short MsgType => MsgConst.Chat;
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Data.UserId);
            writer.Write(Data.Message);
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Deserialize fills a new Chat with the user id and text only; no other Chat field,
            // such as the time ChatList shows, is sent.
            Data = new Chat();
            Data.UserId = reader.ReadByte();
            Data.Message = reader.ReadString();
        }
    }
}
