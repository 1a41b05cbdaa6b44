/*
 * Requests the player's profile with an empty JSON body and reports a UserProfileData together
 * with any pending leaderboard reward. All values come from the nested user_data object.
 * OnProfileRequestComplete is null-checked on both success and error, since it has no default
 * value.
 */
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Data;
using UnityEngine;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    public class ProfileRequest : AuthBaseRequest
    {
        public System.Action<ProfileActionResult> OnProfileRequestComplete;

        public ProfileRequest() : base()
        {
            
        }

        public void SendRequest()
        {
            JSONObject jSON = new JSONObject();
     
            ProcessRequest(ServerSetting.Instance.profilePath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // user_data is a JSONObject, so its fields are read through the JSONObject indexer
            // rather than a Hashtable.
            JSONObject userData = (JSONObject)this.Output["user_data"];

            // Each numeric field is read through int.Parse on its text form. A value whose text is
            // not a plain integer throws FormatException.
            UserProfileData pData = new UserProfileData(int.Parse(userData["userid"].ToString()),
                userData["name"].str,
                int.Parse(userData["trophy"].ToString()),
                int.Parse(userData["totalmatch"].ToString()),
                int.Parse(userData["win"].ToString()),
                int.Parse(userData["lose"].ToString()),
                int.Parse(userData["draw"].ToString()),
                int.Parse(userData["coin"].ToString()),
                int.Parse(userData["num_bomb"].ToString()),
                int.Parse(userData["num_frenzy"].ToString())
                );

            // leaderboard_reward is read from the same user_data object and kept apart from the
            // profile itself.
            int leaderBoardReward = int.Parse(userData["leaderboard_reward"].ToString());

            if (this.OnProfileRequestComplete != null) this.OnProfileRequestComplete(new ProfileActionResult(pData, leaderBoardReward));

        }

        protected override void OnRequestError()
        {
            base.OnRequestError();

            if (this.OnProfileRequestComplete != null) this.OnProfileRequestComplete(new ProfileActionResult(errorAppCode));
        }

        
    }



    public class ProfileActionResult : BaseActionResult
    {

        private UserProfileData _userProfile;
        public UserProfileData UserProfile {  get { return _userProfile; } }

        private int _leaderboardReward;
        public int LeaderboardReward { get { return _leaderboardReward; } }

        /// <summary>
        /// True only for a positive reward. For example, 0 gives false and 50 gives true. Error
        /// results leave the reward at 0, so it is false.
        /// </summary>
        public bool IsGotLeaderboardReward { get { return _leaderboardReward > 0; } }

        public ProfileActionResult(UserProfileData userProfile, int leaderboardReward)
        {
            _userProfile = userProfile;
            _leaderboardReward = leaderboardReward;
        }

        /// <summary>
        /// UserProfile stays null and LeaderboardReward stays 0.
        /// </summary>
        public ProfileActionResult(int errorCode) : base(errorCode)
        {

        }

    }
}
