/*
 * Holds one chat entry: the sender's byte id, its text and a timestamp. The shorter constructors
 * chain to the full one and stamp the current local time.
 */
using System;

namespace Renvetra.Database.Model
{
    public class Chat
    {
        public Chat() : this(0, null, DateTime.Now) { }
        public Chat(byte userId, string text) : this(userId, text, DateTime.Now) { }
        public Chat(byte userId, string text, DateTime time)
        {
            UserId = userId;
            Message = text;
            Time = time;
        }
        public byte UserId { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Time can only be set through the constructor.
        /// </summary>
        public DateTime Time { get; private set; }
    }
}
