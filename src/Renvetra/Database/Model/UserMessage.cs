/*
 * Wraps a User for UNET. The byte id is written before the name, and Deserialize reads them back
 * in that order into a new User.
 */
using UnityEngine.Networking;

namespace Renvetra.Database.Model
{ 
    public class UserMessage : MessageBase, IMessage
    {
        /// <summary>
        /// ReadMessage&lt;UserMessage&gt; in ChatServer needs this parameterless constructor to
        /// build the instance before Deserialize fills it.
        /// </summary>
        public UserMessage()
        {
            Data = new User();
        }
        
        public UserMessage(byte id, string name)
        {
            Data = new User
            {
                Id = id,
                Name = name,
            };
        }
        
        public UserMessage(User user)
        {
            Data = user;
        }

        public static short Type => MsgConst.User;
        
        public User Data { get; private set; }

        /// <summary>
        /// Returns the same id as the static Type. ChatServer uses the static Type to register the
        /// handler.
        /// </summary>
        public short MsgType => MsgConst.User;
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Data.Id);
            writer.Write(Data.Name);
        }

        public override void Deserialize(NetworkReader reader)
        {
            Data = new User
            {
                Id = reader.ReadByte(),
                Name = reader.ReadString(),
            };
        }
    }
}
