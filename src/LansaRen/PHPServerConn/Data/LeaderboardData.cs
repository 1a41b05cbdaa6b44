/*
 * One leaderboard row: rank, user name, score, optional FB id, character index and diamond reward.
 * Rank and score are kept as strings, so they are shown as given rather than compared as numbers.
 * The shorter constructors chain to the full one.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class LeaderboardData
	{
		private string _rank;
		private string _userName;
		private string _score;
		
		private string _fbid;
		private int _charaIdx;
		
		private int _rewardDiamond;
		
		/// <summary>
		/// Turns an int score into text, so 1500 becomes "1500", and sets the FB id to an empty
		/// string.
		/// </summary>
		public LeaderboardData(string rank, string userName, int score, int charaIdx, int rewardDiamond) : this(rank, userName, "" + score, charaIdx, rewardDiamond, "")
		{
		}
		
		/// <summary>
		/// Keeps a score that is already text and sets the FB id to an empty string.
		/// </summary>
		public LeaderboardData(string rank, string userName, string score, int charaIdx, int rewardDiamond) : this(rank, userName, score, charaIdx, rewardDiamond, "")
		{
		}

		/// <summary>
		/// Only this overload takes an FB id; the others pass "" to it.
		/// </summary>
		public LeaderboardData(string rank, string userName, string score, int charaIdx, int rewardDiamond, string fbid)
		{
			_rank = rank;
			_userName = userName;
			_score = score;
			
			_charaIdx = charaIdx;
			_rewardDiamond = rewardDiamond;
				
			_fbid = fbid;
		}
		
		public string Rank{
			get{return _rank;}
		}
		
		public string UserName{
			get{return _userName;}	
		}
		
		public string Score
		{
			get{return _score;}
		}
		
		public string FbId
		{
			get { return _fbid; }
		}
		
		public int CharaIdx
		{
			get { return _charaIdx; }
		}
		
		public int RewardDiamond
		{
			get { return _rewardDiamond; }
		}

		/// <summary>
		/// Lists all six fields through string.Format for logging.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[LeaderboardData: Rank={0}, UserName={1}, Score={2}, FbId={3}, CharaIdx={4}, RewardDiamond={5}]", Rank, UserName, Score, FbId, CharaIdx, RewardDiamond);
		}

	}
}
