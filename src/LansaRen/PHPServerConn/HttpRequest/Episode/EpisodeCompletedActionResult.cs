/*
 * Holds the outcome of marking an episode complete. It carries the ids sent back by the server,
 * the arc and episode that the server names as next to unlock, and the time of the last
 * completion. The error constructor stores only a code, so the strings stay null and the date
 * stays at default(DateTime).
 */
using System;
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class EpisodeCompletedActionResult : BaseActionResult {
		private string _childId;
		private string _arcId;
		private string _episodeId;
		private string _nextUnlockArcId;
		private string _nextUnlockEpisodeId;
		/// <summary>
		/// Is default(DateTime), that is DateTime.MinValue, when SetEpisodeCompletedRequest found
		/// no last_completing_eps_dt in the response. Otherwise it is a local time.
		/// </summary>
		private DateTime _lastCompletingEpisodeDate;
		
		public EpisodeCompletedActionResult(string childId, string arcId, string episodeId, string nextUnlockArcId, string nextUnlockEpisodeId, DateTime lastCompletingEpisodeDate) {
			_childId = childId;
			_arcId = arcId;
			_episodeId = episodeId;
			_nextUnlockArcId = nextUnlockArcId;
			_nextUnlockEpisodeId = nextUnlockEpisodeId;
			_lastCompletingEpisodeDate = lastCompletingEpisodeDate;
		}
		
		public EpisodeCompletedActionResult(int errorCode):base(errorCode) {}
		
		public string ChildId {
			get {
				return _childId;
			}
		}
		
		public string ArcId {
			get {
				return _arcId;
			}
		}
		
		public string EpisodeId {
			get {
				return _episodeId;
			}
		}
		
		public string NextUnlockArcId {
			get {
				return _nextUnlockArcId;
			}
		}
		
		public string NextUnlockEpisodeId {
			get {
				return _nextUnlockEpisodeId;
			}
		}
		
		public DateTime LastCompletingEpisodeDate {
			get {
				return _lastCompletingEpisodeDate;
			}
		}
		
		/// <summary>
		/// Prints the fields with ":" and "-&gt;" separators inside parentheses, for example
		/// "(c1:a2-&gt;e3:a2-&gt;e4-&gt;" followed by the date text and ")". Null ids print as
		/// empty text.
		/// </summary>
		public override string ToString() {
			return "("+_childId+":"+_arcId+"->"+_episodeId+":"+_nextUnlockArcId+"->"+_nextUnlockEpisodeId+"->"+_lastCompletingEpisodeDate.ToString()+")";
		}
	}
}
