/*
 * Builds the endpoint for the parent-message web service from one base URL.
 */
namespace GARRETRA.Backend
{
    public class Settings
    {
        private const string serverUrl = "http://server.example/app";

        public const string GetParentMessagePath = serverUrl + "/WebServices/get_parent_message.php";
    }
}
