/*
 * Holds the key names for persistent storage. The managers pass the registration-code, push-token
 * and notification-active keys to SaveData so those values are reloaded on the next run.
 */
using UnityEngine;

public static class Constant
{
    public static string DataKeyGuestSessionKey = "phpserver_guestkey";

    public static string DataKeyLoginState = "phpserver_l_state";
    public static string DataKeyLoginEmail = "phpserver_l_email";
    public static string DataKeyLoginPassword = "phpserver_l_pass";
    public static string DataKeyLoginFbToken = "phpserver_l_token";
    public static string DataKeyLoginSessionId = "phpserver_l_si";
    public static string DataKeyLoginSessionExpired = "phpserver_l_se";

    public static string DataKeyManagerRegCode = "phpserver_mn_rc";

    public static string DataKeyNotifPushToken = "phpserver_n_pt";
    public static string DataKeyNotifActive = "phpserver_n_a";
}
