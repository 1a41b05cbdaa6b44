/*
 * Asks the server to unlock one arc for one child and reports only success or failure. SendRequest
 * posts child_id and arc_id and returns ProcessRequest's answer. A plain BaseActionResult goes to
 * OnCompleted, carrying errorAppCode when the request fails.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    public class UnlockArcRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as an empty lambda, so it is invoked without a null check.
        /// </summary>
        public Action<BaseActionResult> OnCompleted = (obj) => { };
        
        public UnlockArcRequest() : base()
        {
            
        }
        
        public bool SendRequest(string child_id, string arc_id)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", child_id);
            jSON.AddField("arc_id", arc_id);
            return ProcessRequest(ServerSetting.Instance.userSendRequestUnlockArc, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // The success path reads nothing from Output; a result without an error code is the
            // whole answer.
            OnCompleted(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnCompleted(new BaseActionResult(this.errorAppCode));
        }
    }
}
