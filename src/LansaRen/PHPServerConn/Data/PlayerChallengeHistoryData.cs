/*
 * Holds one past or current challenge for a history list: the two player slots, their stats, FB
 * ids, raw turn/status/result codes and "you"/"enemy" names and wins. Compared with ChallengeData
 * it has no lose/draw counts and no exp, trophy or coin figures, and its Status has only two
 * values. Codes are decoded into enums only when a property is read, and an unexpected code falls
 * into a catch-all value instead of throwing.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class PlayerChallengeHistoryData
	{
		/// <summary>
		/// Status maps 0 to ongoing and every other code to completed.
		/// </summary>
		public enum StatusEnum
		{
			ongoing,
			completed
		}
		
		/// <summary>
		/// Turn maps 0 to p1 and 1 to p2; any other code means completed.
		/// </summary>
		public enum TurnEnum
		{
			p1,
			p2,
			completed
		}
		
		/// <summary>
		/// Result maps 1, 2 and 3 to p1win, p2win and draw; every other code, 0 included, means
		/// ongoing.
		/// </summary>
		public enum ResultEnum
		{
			ongoing,
			p1win,
			p2win,
			draw
		}
		
		private int _challengeid;
		private int _p1;
		private int _p2;

		private string _p1FBID;
		private string _p2FBID;

		private int _p1_attack;
		private int _p2_attack;
		private int _p1_deffense;
		private int _p2_deffense;
		private int _p1_character;
		private int _p2_character;
		private int _turn;
		private int _status;
		private int _result;
		
		/// <summary>
		/// These viewer-relative values are stored as passed and are not linked to p1 or p2 here.
		/// </summary>
		private string _you;
		private int _youwin;
		private string _enemyname;
		private int _enemywin;
		private string _enemylastlogin;

		/// <summary>
		/// The FB ids come last, after enemylastlogin, so positional callers must keep this exact
		/// order; several neighbouring ints and strings can be swapped without a compile error.
		/// </summary>
		public PlayerChallengeHistoryData(int challengeid, int p1, int p1attack, int p1deffense, int p1character, int p2, int p2attack, int p2deffense, int p2character, int turn, int status, int result, string you, int youwin, string enemyname, int enemywin, string enemylastlogin, string p1fbid, string p2fbid)
		{
			_challengeid = challengeid;
			_p1 = p1;
			_p1_attack = p1attack;
			_p1_deffense = p1deffense;
			_p1_character = p1character;
			_p2 = p2;
			_p2_attack = p2attack;
			_p2_deffense = p2deffense;
			_p2_character = p2character;
			_turn = turn;
			_status = status;
			_result = result;
			
			_you = you;
			_youwin = youwin;
			_enemyname = enemyname;
			_enemywin = enemywin;
			_enemylastlogin = enemylastlogin;

			_p1FBID = p1fbid;
			_p2FBID = p2fbid;
		}

		public int ChallengeId
		{ 
			get { return _challengeid; }
		}

		public int P1
		{ 
			get { return _p1; }
		}

		public int P2
		{ 
			get { return _p2; }
		}

		public string P1FBID
		{
			get { return _p1FBID; }
		}

		public string P2FBID
		{
			get { return _p2FBID; }
		}

		public int P1Attack
		{ 
			get { return _p1_attack; }
		}

		public int P2Attack
		{ 
			get { return _p2_attack; }
		}

		public int P1Deffense
		{ 
			get { return _p1_deffense; }
		}

		public int P2Deffense
		{ 
			get { return _p2_deffense; }
		}

		public int P1Character
		{ 
			get { return _p1_character; }
		}

		public int P2Character
		{ 
			get { return _p2_character; }
		}

		public string You
		{ 
			get { return _you; }
		}

		public int YouWin
		{ 
			get { return _youwin; }
		}

		public string EnemyName
		{ 
			get { return _enemyname; }
		}

		public int EnemyWin
		{ 
			get { return _enemywin; }
		}

		public string EnemyLastLogin
		{ 
			get { return _enemylastlogin; }
		}

		/// <summary>
		/// For example, _status 0 gives ongoing, while 1, 4 or -1 all give completed.
		/// </summary>
		public StatusEnum Status
		{
			get
			{
				if(_status == 0)
				{
					return StatusEnum.ongoing;
				}
				else
				{
					return StatusEnum.completed;
				}
			}
		}

		/// <summary>
		/// For example, _turn 0 gives p1, while 2 or 5 give completed.
		/// </summary>
		public TurnEnum Turn
		{
			get
			{
				if(_turn == 0)
				{
					return TurnEnum.p1;
				}
				else if(_turn == 1)
				{
					return TurnEnum.p2;
				}else return TurnEnum.completed;
			}
		}

		/// <summary>
		/// For example, _result 3 gives draw, while 0 or 6 give ongoing.
		/// </summary>
		public ResultEnum Result
		{
			get
			{
				if(_result == 1)
				{
					return ResultEnum.p1win;
				}
				else if(_result == 2)
				{
					return ResultEnum.p2win;
				}
				else if(_result == 3)
				{
					return ResultEnum.draw;
				}else return ResultEnum.ongoing;
			}
		}

		/// <summary>
		/// The p1 and p2 labels here print the FB ids, not the numeric P1 and P2 ids.
		/// </summary>
		public override string ToString ()
		{
			return "Challenge History Data {Challenge id: " + ChallengeId + ", p1: " + P1FBID + ", p2: " + P2FBID + "  , Result: " + Result + ", Enemy Last Login: " + EnemyLastLogin + "}";
		}
	}
}
