/*
 * Fetches the news items meant for the parent of one child and reports them together with the
 * count of new messages. SendRequest posts child_id. OnRequestComplete turns each entry of
 * parent_news_id_list into a ParentNewsData, converting its creation time from epoch seconds to
 * local time. The array and total_new_messages go to OnCompleted in a ParentNewsResult. Errors
 * reach the same delegate with only an error code.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    public class GetParentNewsRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as an empty lambda, so it is invoked below without a null check.
        /// </summary>
        public Action<ParentNewsResult> OnCompleted = (obj) => { };
        
        private List<string> _someList = new List<string>();
        
        public GetParentNewsRequest() : base()
        {
            
        }

        public bool SendRequest(string childId)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", childId);
            return ProcessRequest(ServerSetting.Instance.userGetParentNews, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // parent_news_id_list must be present. An empty list produces a zero-length array, not
            // null.
            ArrayList newsIdListHashTables = (ArrayList)this.Output["parent_news_id_list"];
            ParentNewsData[] newsList = new ParentNewsData[newsIdListHashTables.Count];
            for (int i = 0; i < newsList.Length; i++)
            {
                Hashtable newsHash = (Hashtable) newsIdListHashTables[i];
                DateTime createDate, createDateLocal = new DateTime();
                string newsId = (string) newsHash["_id"];
                string title = (string) newsHash["title"];
                // type must be a boxed int, or the unboxing cast throws InvalidCastException.
                int type = ((int)newsHash["type"]);
                string message = (string) newsHash["message"];
                string iconUrl = (string) newsHash["icon_url"];
                // create_date holds seconds since the Unix epoch in its sec field. ToLocalTime
                // treats the Unspecified base as UTC, so sec 60 becomes one minute past the epoch
                // plus the device's UTC offset.
                createDate = new System.DateTime(1970, 1, 1);
                createDate = createDate.AddSeconds(((JSONObject) newsHash["create_date"]).GetField("sec").iVal);
                createDateLocal = createDate.ToLocalTime();
                newsList[i] = new ParentNewsData(newsId, title, type, message, iconUrl, createDateLocal);
            }

            // total_new_messages is required and must be a boxed int.
            OnCompleted(new ParentNewsResult(newsList, (int)this.Output["total_new_messages"]));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // The error result has a null NewsList and a TotalNewMessages of 0.
            OnCompleted(new ParentNewsResult(this.errorAppCode));
        }
    }

    public class ParentNewsResult : BaseActionResult
    {
        private ParentNewsData[] _newsList;
        private int _totalNewMessages;

        public ParentNewsData[] NewsList
        {
            get { return _newsList; }
        }

        public int TotalNewMessages
        {
            get { return _totalNewMessages; }
        }

        public ParentNewsResult(ParentNewsData[] newsList, int totalNewMessages)
        {
            _newsList = newsList;
            _totalNewMessages = totalNewMessages;
        }

        public ParentNewsResult(int errorCode) : base(errorCode)
        { }
    }
}
