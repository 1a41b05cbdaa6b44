/*
 * Plain data holder pairing a byte id with a display name.
 */
namespace Renvetra.Database.Model
{
    public class User
    {
        public byte Id;
        public string Name;
    }
}
