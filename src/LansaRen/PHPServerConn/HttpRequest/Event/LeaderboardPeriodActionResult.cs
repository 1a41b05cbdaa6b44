using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	/// <summary>
	/// An error result leaves List null, so callers check the error code before reading it.
	/// </summary>
	public class LeaderboardPeriodActionResult : BaseActionResult {
		private PeriodData[] _list;
		
		public LeaderboardPeriodActionResult(PeriodData[] list) {
			_list = list;
		}
		
		public LeaderboardPeriodActionResult(int errorCode):base(errorCode) {}
		
		public PeriodData[] List {
			get {
				return _list;
			}
		}
	}
}
