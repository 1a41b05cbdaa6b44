/*
 * Loads the signed-in user's account data and reports it to OnUserDataActionCompleted. SendRequest
 * posts an empty JSON body. OnRequestComplete reads the scalar fields, the child list, the
 * vip_status flags and the optional unlocked_seasons. It packs them all into one
 * UserDataActionResult. Errors reach the same delegate with only the error code.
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
    public class GetUserDataRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as an empty lambda, so both handlers invoke it without a null check.
        /// </summary>
        public Action<UserDataActionResult> OnUserDataActionCompleted = (obj) => { };
        
        public GetUserDataRequest() : base()
        {
            
        }

        public void SendRequest()
        {
            JSONObject jSON = new JSONObject();
            ProcessRequest(ServerSetting.Instance.userdataGetUserData, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            string user_id = Output["user_id"].ToString();
            string name = Output["name"].ToString();
            // bool.Parse on the text form accepts True or true in any case, so the value may
            // arrive as a boolean or as a string.
            bool is_premium_member = bool.Parse(Output["is_premium_member"].ToString());
            
            ArrayList childListHashTable = (ArrayList) Output["childs"];
            List<ChildUserData> childs = new List<ChildUserData>();
            for (int i = 0; i < childListHashTable.Count; i++)
            {
                Hashtable childHashtable = (Hashtable) childListHashTable[i];
                // Writes every key and value of each child entry to the Unity console before the
                // entry is read.
                foreach (DictionaryEntry d in childHashtable) {
                UnityEngine.Debug.Log(d.Key + "=>" + d.Value);
            }
                // When is_lock is missing, the first child is unlocked and every later one is
                // locked. For example, three children without the key get false, true, true.
                childs.Add(new ChildUserData((string)childHashtable["id"], (string)childHashtable["name"], (childHashtable.ContainsKey("is_lock")) ? ((bool)childHashtable["is_lock"]) : (i == 0) ? false : true));
            }

            // vip_status is required, and every element must be a boxed bool.
            ArrayList vipStatusAL = (ArrayList) Output["vip_status"];
            List<bool> vipStatus = new List<bool>();
            for (int i = 0; i < vipStatusAL.Count; i++)
            {
                vipStatus.Add((bool)vipStatusAL[i]);
            }

            List<string> unlockedSeasons = new List<string>();
            
            // unlocked_seasons is optional; without it the result gets an empty array.
            if (Output.ContainsKey("unlocked_seasons"))
            {
                ArrayList unlockedSeasonsAL = (ArrayList)Output["unlocked_seasons"];
                for (int i = 0; i < unlockedSeasonsAL.Count; i++)
                {
                    unlockedSeasons.Add((string)unlockedSeasonsAL[i]);
                }
            }

            // email, pass_length, is_send_update_to_email, total_new_child_news and
            // total_new_messages are all required. The numbers must be boxed ints and the flag a
            // boxed bool.
            OnUserDataActionCompleted(new UserDataActionResult(user_id, 
                name, 
                Output["email"].ToString(), 
                (int)Output["pass_length"], 
                childs.ToArray(),
                is_premium_member,
                (bool)Output["is_send_update_to_email"],
                (int)Output["total_new_child_news"], 
                (int)Output["total_new_messages"],
                vipStatus.ToArray(),
                unlockedSeasons.ToArray()));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // UserData stays null in error results.
            OnUserDataActionCompleted(new UserDataActionResult(this.errorAppCode));
        }
    }

    public class UserDataActionResult : BaseActionResult
    {
        private GARRETRAUserData _userData;

        public GARRETRAUserData UserData
        {
            get { return _userData; }
        }

        public UserDataActionResult(string id, 
            string name, 
            string email, 
            int passLen,
            ChildUserData[] childs, 
            bool isPremium, 
            bool isNewsletterSub, 
            int totalNewChildNews, 
            int totalNewMessage,
            bool[] vipStatus,
            string[] unlockedSeasons)
        {
            _userData = new GARRETRAUserData(id, name, email, passLen, childs, isPremium, isNewsletterSub, totalNewChildNews, totalNewMessage, vipStatus, unlockedSeasons);
        }

        public UserDataActionResult(int errorCode) : base(errorCode)
        { }
    }
}
