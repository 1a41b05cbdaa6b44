/*
 * Asks the server, through the authenticated request chain, to delete one parent news entry of a
 * child, and reports the outcome through OnCompleted.
 */
using System;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.Core.Base
{
    /// <summary>
    /// Deletes one parent news entry of a child. The reply carries no data.
    /// </summary>
    public class DeleteParentNewsRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as a no-op so the request can invoke it without a null check.
        /// </summary>
        public Action<BaseActionResult> OnCompleted = (obj) => { };

        public DeleteParentNewsRequest() : base()
        {
        }

        public bool SendRequest(string childId, string newsId)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", childId);
            jSON.AddField("parent_news_id", newsId);
            return ProcessRequest(ServerSetting.Instance.userDeleteParentNews, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnCompleted(new BaseActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // Runs after the base handler; errorAppCode feeds the result, and a code of 0 would
            // still count as success.
            OnCompleted(new BaseActionResult(errorAppCode));
        }
    }
}
