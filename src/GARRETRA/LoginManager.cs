using UnityEngine;
using com.kleberswf.lib.core;
using LansaRen.PHPServerConn.Base;

namespace GARRETRA
{
    /// <summary>
    /// Keeps the parent's login on the device: the email that logged in, cleared again on logout.
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
        private const string EmailKey = "LoginEmail";

        public string Email
        {
            get { return PlayerPrefs.GetString(EmailKey, string.Empty); }
            set
            {
                PlayerPrefs.SetString(EmailKey, value);
                PlayerPrefs.Save();
            }
        }

        public void ClearLoginData()
        {
            PlayerPrefs.DeleteKey(EmailKey);
            PlayerPrefs.Save();
            AuthBaseRequest.ClearSession();
        }
    }
}
