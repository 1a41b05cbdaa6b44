/*
 * Carries the event rule text. It defaults to an empty string, so an error result built with only
 * a code reports Rule as "".
 */
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Event
{
	public class LeaderboardRuleActionResult : BaseActionResult {
		private string _rule = string.Empty;
		
		public LeaderboardRuleActionResult(string rule) {
			_rule = rule;
		}
		
		public LeaderboardRuleActionResult(int errorCode):base(errorCode) {}
		
		public string Rule {
			get {
				return _rule;
			}
		}
	}
}
