using LansaRen.PHPServerConn.HttpRequest.User;

namespace GARRETRA.HttpRequest
{
    /// <summary>
    /// The game's name for the user data request: the LansaRen request for the signed-in parent's data.
    /// </summary>
    [System.Serializable]
    public class UserDataRequest : GetUserDataRequest
    {
    }
}
