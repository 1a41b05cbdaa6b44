/*
 * Reports a daily login to the server with an empty JSON body and hands the returned day count to
 * OnDailyLoginRequestComplete. Only the success path is overridden here, so a failed request
 * reaches only the inherited OnRequestError and this listener is not called.
 * DailyLoginActionResult carries the day count, or an error code through its single-argument
 * constructor.
 */
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
namespace LansaRen.PHPServerConn.HttpRequest.User
{

    public class DailyLoginRequest : AuthBaseRequest
    {
       
        /// <summary>
        /// Starts as null, so the success handler checks it before invoking.
        /// </summary>
        public System.Action<DailyLoginActionResult> OnDailyLoginRequestComplete = null;

        public DailyLoginRequest() : base()
        {
           
        }

        public void SendRequest()
        {
            JSONObject jSON = new JSONObject();

            this.ProcessRequest(ServerSetting.Instance.dailyLoginPath, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            if (this.OnDailyLoginRequestComplete != null)
            {
                // daily_login_day must be a boxed int. The result is built with 0 passed as the
                // error code.
                this.OnDailyLoginRequestComplete(new DailyLoginActionResult((int)this.Output["daily_login_day"], 0));
            }
        }
    }

    public class DailyLoginActionResult : BaseActionResult
    {
        private int _dayCount;

        public int DayCount
        { get { return _dayCount; } }

        public DailyLoginActionResult(int dayCount, int errorCode)
        {
            _dayCount = dayCount;
        }

        /// <summary>
        /// Constructor for error results; DayCount stays 0.
        /// </summary>
        public DailyLoginActionResult(int errorCode) : base(errorCode)
        { }

    }
}
