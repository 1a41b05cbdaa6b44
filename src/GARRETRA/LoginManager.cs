using UnityEngine;
using com.kleberswf.lib.core;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Manager;

namespace GARRETRA
{
    /// <summary>
    /// Keeps the parent's login on the device: the email that logged in (saved by the login), cleared again on logout.
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
        public string Email
        {
            get { return SaveData.GetString(Constant.DataKeyLoginEmail, string.Empty); }
        }

        public void ClearLoginData()
        {
            AuthManager.Instance.Logout();
        }
    }
}
