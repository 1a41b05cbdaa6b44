/*
 * Declares two public short constants, User and Chat, with distinct values.
 */
namespace Renvetra.Database
{
    public class MsgConst
    {
        public const short User = 101;
        public const short Chat = 102;
    }
}
