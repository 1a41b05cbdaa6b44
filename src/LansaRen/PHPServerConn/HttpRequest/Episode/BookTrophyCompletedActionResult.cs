/*
 * Holds the outcome of the book-trophy request. The success constructor stores the echoed ids, the
 * completion flag and the EnergiKebaikan count. The error constructor keeps only the error code in
 * BaseActionResult, so the ids stay null, the flag false and the count 0.
 */
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class BookTrophyCompletedActionResult : BaseActionResult {
		private string _childId;
		private string _arcId;
		private string _episodeId;
		private bool _isBookTrophyCompleted;
		private int _energiKebaikan;
		
		public BookTrophyCompletedActionResult(string childId, string arcId, string episodeId, bool isBookTrophyCompleted, int energiKebaikan) {
			_childId = childId;
			_arcId = arcId;
			_episodeId = episodeId;
			_isBookTrophyCompleted = isBookTrophyCompleted;
			_energiKebaikan = energiKebaikan;
		}
		
		/// <summary>
		/// Used by SetBookTrophyCompletedRequest.OnRequestError. Readers should check the base
		/// error state before trusting the properties.
		/// </summary>
		public BookTrophyCompletedActionResult(int errorCode):base(errorCode) {}
		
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
		
		public bool IsBookTrophyCompleted {
			get {
				return _isBookTrophyCompleted;
			}
		}
		
		public int EnergiKebaikan {
			get {
				return _energiKebaikan;
			}
		}
		
		/// <summary>
		/// Colon-joined dump, for example "c1:a2:e3:False:5". An error result prints ":::False:0".
		/// </summary>
		public override string ToString () {
			return _childId + ":" + _arcId + ":" + _episodeId + ":" + _isBookTrophyCompleted.ToString() + ":" + _energiKebaikan;
		}
	}
}
