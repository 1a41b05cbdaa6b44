/*
 * Posts a child_id to the garretraSendVipRequest endpoint and reports success or errorAppCode to
 * one listener; the reply body is not read. The class is declared outside any namespace, so it is
 * reachable without a using directive.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

public class SendVipRequest : AuthBaseRequest {

        public Action<BaseActionResult> OnCompleted;
        public SendVipRequest()
        {}

        public bool SendRequest(string childId) {
            JSONObject data = new JSONObject();
            data.AddField("child_id", childId);
            return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraSendVipRequest, data);
        }

        protected override void OnRequestComplete() {
            if(OnCompleted != null)
            {
                OnCompleted(new BaseActionResult());
            }
            
        }

        protected override void OnRequestError() {
            base.OnRequestError();
            if(OnCompleted != null)
            {
                OnCompleted(new BaseActionResult(errorAppCode));
            }

        }
    }
