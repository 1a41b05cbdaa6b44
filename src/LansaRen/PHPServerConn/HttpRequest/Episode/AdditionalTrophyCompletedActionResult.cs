/*
 * Holds the outcome of the additional-trophy request. The success constructor stores the ids
 * echoed back by the server, the completion flag and the EnergiKebaikan count. The error
 * constructor passes only a code to BaseActionResult and leaves every field at its default: null
 * ids, false and 0. Values are set only in the constructors, and the properties just read them.
 */
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Episode
{
	public class AdditionalTrophyCompletedActionResult : BaseActionResult {
		private string _childId;
		private string _arcId;
		private string _episodeId;
		private bool _isAdditionalTrophyCompleted;
		private int _energiKebaikan;
		
		public AdditionalTrophyCompletedActionResult(string childId, string arcId, string episodeId, bool isAdditionalTrophyCompleted, int energiKebaikan) {
			_childId = childId;
			_arcId = arcId;
			_episodeId = episodeId;
			_isAdditionalTrophyCompleted = isAdditionalTrophyCompleted;
			_energiKebaikan = energiKebaikan;
		}
		
		public AdditionalTrophyCompletedActionResult(int errorCode):base(errorCode) {}
		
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
		
		public bool IsAdditionalTrophyCompleted {
			get {
				return _isAdditionalTrophyCompleted;
			}
		}
		
		public int EnergiKebaikan {
			get {
				return _energiKebaikan;
			}
		}
		
		/// <summary>
		/// Joins the fields with colons, for example "c1:a2:e3:True:10". On an error result the
		/// null ids concatenate as empty text, giving ":::False:0".
		/// </summary>
		public override string ToString () {
			return _childId + ":" + _arcId + ":" + _episodeId + ":" + _isAdditionalTrophyCompleted.ToString() + ":" + _energiKebaikan;
		}
	}
}
