/*
 * Result of the leaderboard requests: the caller's own entry and the ranked list. On an error
 * result both stay null and only the BaseActionResult code is set.
 */
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class LeaderboardActionResult : BaseActionResult {
		private LeaderboardData _myData;
		private LeaderboardData[] _list;
		
		public LeaderboardActionResult(LeaderboardData myData, LeaderboardData[] list) {
			_myData = myData;
			_list = list;
		}
		
		public LeaderboardActionResult(int errorCode):base(errorCode) {}
		
		public LeaderboardData MyData {
			get {
				return _myData;
			}
		}
		
		public LeaderboardData[] List {
			get {
				return _list;
			}
		}
	}
}
