/*
 * Maps numeric server error codes to English text for logging or display. The 1000-range covers
 * general request errors; the 2000-range covers auth, session, device and account errors; the
 * 3000-range covers score and leaderboard errors; 9001 is a server-side failure.
 */
namespace LansaRen.PHPServerConn.Setting
{
    public class ErrorCodes
    {
        /// <summary>
        /// Any code not listed falls to the default branch, so the result is never null. For
        /// example, 2004 gives "Session expired" and 42 gives "Error unknown: code 42".
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1000:
                    return "General Error";
                case 1001:
                    return "Insufficient request parameter";
                case 1002:
                    return "Outdate version";

                // Codes 2010 to 2017 cover account input and token checks. 2011 and 2021 return
                // the same text, so the message alone cannot tell them apart.
                case 2000:
                    return "Error auth";
                case 2001:
                    return "Update session failed";
                case 2002:
                    return "Not registered device";
                case 2003:
                    return "Device already registered";
                case 2004:
                    return "Session expired";
                case 2005:
                    return "Error timestamp";
                case 2006:
                    return "Error checksum";
                case 2007:
                    return "Error banned device";
                case 2008:
                    return "Error banned user";
                case 2009:
                    return "Error user not exists";
                case 2010:
                    return "Not valid email";
                case 2011:
                    return "Weak password";
                case 2012:
                    return "Password mismatch";
                case 2013:
                    return "Registration data not exist";
                case 2014:
                    return "Error reset password";
                case 2015:
                    return "Error token not exists";
                case 2016:
                    return "Token expired";
                case 2017:
                    return "Token empty";
                case 2018:
                    return "Session data not exists";
                case 2019:
                    return "Error decoding app data";
                case 2020:
                    return "Error decoding session data";
                case 2021:
                    return "Weak password";
                case 2022:
                    return "Already activated";
                case 2023:
                    return "Request id already exist";
                case 2024:
                    return "Request id empty";

                // Score errors sit at 3000 to 3003 and leaderboard errors start at 3100, leaving a
                // gap between the two groups.
                case 3000:
                    return "Error general score";
                case 3001:
                    return "Error submit score";
                case 3002:
                    return "Error limit submit score interval";
                case 3003:
                    return "Error no running event";
                case 3100:
                    return "Error Leaderboard";
                case 3101:
                    return "Error updating leaderboard";

                // 9001 is the only code above the 3000s; every other unlisted number reaches the
                // default branch.
                case 9001:
                    return "Interval server error";
                default:
                    return "Error unknown: code " + errorCode;
            }
        }
    }

}
