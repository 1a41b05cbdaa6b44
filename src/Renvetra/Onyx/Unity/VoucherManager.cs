using System;
using LansaRen.PHPServerConn.Base;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Unity
{
    /// <summary>
    /// Redeems a voucher code with the game server for the logged-in account. The server unlocks the
    /// voucher's seasons; the caller fetches them afterwards.
    /// </summary>
    public class VoucherManager
    {
        public const string ClaimPath = "voucher/claim";

        public void Claim(string voucher, Action<ServerResponseMessage> onCompleted)
        {
            new ClaimRequest(onCompleted).SendRequest(voucher);
        }

        /// <summary>The claim on the session (auth) layer.</summary>
        private class ClaimRequest : AuthBaseRequest
        {
            private readonly Action<ServerResponseMessage> _onCompleted;

            public ClaimRequest(Action<ServerResponseMessage> onCompleted)
            {
                _onCompleted = onCompleted;
            }

            public bool SendRequest(string voucher)
            {
                JSONObject data = new JSONObject();
                data.AddField("voucher", voucher);
                return ProcessRequest(ClaimPath, data);
            }

            protected override void OnRequestComplete()
            {
                _onCompleted(new ServerResponseMessage(0));
            }

            protected override void OnRequestError()
            {
                // A refusal (app, reg or auth layer: types 4 to 6) carries the server's code; the base
                // replaces it with the layer's type, so it is read first.
                int errorCode = errorType >= 4 ? errorAppCode : errorType;
                base.OnRequestError();
                _onCompleted(new ServerResponseMessage(errorCode));
            }
        }
    }
}
