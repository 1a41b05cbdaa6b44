/*
 * Tells the server that a child has played an arc and reports back the next arc time the server
 * returns. sendRequest posts child_id and arc_id. On success the reply's next_arc_dt string
 * becomes a DateTime in MarkArcAsPlayedResult. On failure the result carries errorAppCode and
 * leaves NextArcDate at its default.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{
	public class MarkArcAsPlayedRequest : AuthBaseRequest {
		public Action<MarkArcAsPlayedResult> OnCompleted;

		public MarkArcAsPlayedRequest () {}

		public bool sendRequest(string childId, string arcId){
			JSONObject data = new JSONObject ();
			data.AddField("child_id", childId);
			data.AddField("arc_id", arcId);

			return ProcessRequest(SingletonX<ServerSetting>.Instance.garretraMarkArcAsPlayed, data);
		}

		protected override void OnRequestComplete ()
		{
			if (OnCompleted != null) {
				// The date is parsed only when a listener exists. Convert.ToDateTime reads the
				// text with the current culture and turns a null string into DateTime.MinValue.
				DateTime nextArcDateTime = Convert.ToDateTime( (string)this.Output["next_arc_dt"] );
				OnCompleted(new MarkArcAsPlayedResult(nextArcDateTime));
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if (OnCompleted != null) {
				OnCompleted(new MarkArcAsPlayedResult(errorAppCode));
			}
		}
	}

	public class MarkArcAsPlayedResult:BaseActionResult{
		private DateTime _nextArcDate;

		public MarkArcAsPlayedResult (DateTime nextArcDate) {
			this._nextArcDate = nextArcDate;
		}

		public MarkArcAsPlayedResult(int errorCode): base(errorCode){}

		public DateTime NextArcDate {
			get {
				return _nextArcDate;
			}
		}
	}
}
