/*
 * Tells the server that the kartu kebaikan of an arc and episode is unlocked for a child, by
 * posting the three ids to the userSetKartuKebaikanUnlocked endpoint. The reply body is never
 * read: success produces a plain BaseActionResult and failure produces one built from
 * errorAppCode. Subscribers can therefore tell the two apart only through IsSuccess and ErrorCode.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    /// <summary>
    /// Menandakan kartu kebaikan yang sudah dibuka <seealso cref="BaseActionResult"/>
    /// </summary>
    public class SetKartuKebaikanUnlockRequest : AuthBaseRequest
    {
        public System.Action<BaseActionResult> OnCompleted = (obj => { });

        public bool SendRequest(string child_id, string arc_id, string episode_id)
        {
            JSONObject data = new JSONObject();
            data.AddField("child_id", child_id);
            data.AddField("arc_id", arc_id);
            data.AddField("episode_id", episode_id);

            return ProcessRequest(SingletonX<ServerSetting>.Instance.userSetKartuKebaikanUnlocked, data, true);
        }

        protected override void OnRequestComplete()
        {
            OnCompleted(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnCompleted(new BaseActionResult(errorAppCode));
        }
    }
}
