/*
 * Holds one challenge between two player slots, p1 and p2, as a read-only record that the
 * constructor fills with no checks. Turn, status and result are stored as the raw integer codes
 * they were given and are turned into enums only when Turn, Status or Result is read. Each
 * if-chain ends in a catch-all value, so an unexpected code never throws. The record carries both
 * per-slot figures (attack, defense, character, FB ids) and viewer-relative "you"/"enemy" figures.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class ChallengeData
	{
		/// <summary>
		/// Status decodes codes 0 to 4 into the first five values in declaration order; ignored is
		/// returned for every other code, including negatives.
		/// </summary>
		public enum StatusEnum
		{
			ongoing,
			completednoview,
			p1viewp2notyet,
			p1notyetp2view,
			completed,
			ignored
		}
		
		/// <summary>
		/// Turn maps code 0 to p1 and 1 to p2; completed covers every other code.
		/// </summary>
		public enum TurnEnum
		{
			p1,
			p2,
			completed
		}
		
		/// <summary>
		/// Codes 1, 2 and 3 map to p1win, p2win and draw; 0 and every other code read as ongoing.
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
		/// <summary>
		/// These raw codes are decoded on each read by Turn, Status and Result; nothing here checks
		/// their range.
		/// </summary>
		private int _turn;
		private int _status;
		private int _result;
		
		/// <summary>
		/// The "you" and "enemy" figures are kept as passed; nothing in this class ties them to the
		/// p1 or p2 slot, so which slot is the viewer has to be worked out from other data.
		/// </summary>
		private string _you;
		private int _youwin;
		private int _youlose;
		private int _youdraw;
		
		private string _enemyname;
		private int _enemywin;
		private int _enemylose;
		private int _enemydraw;
		private string _enemylastlogin;
		
		private int _youexp;
		private int _youtrophy;
		private int _youcoin;
		
		private int _enemyexp;
		private int _enemytrophy;
		private int _enemycoin;

		/// <summary>
		/// Positional order differs from field order: p1 stats, then p2 stats, then
		/// turn/status/result, then the you and enemy figures, then the two FB ids, then
		/// exp/trophy/coin for each side. Many neighbouring parameters share a type, so a shifted
		/// argument still compiles.
		/// </summary>
		public ChallengeData(int challengeid, int p1, int p1attack, int p1deffense, int p1character, int p2, int p2attack, int p2deffense, int p2character, int turn, int status, int result, string you, int youwin, int youlose, int youdraw, string enemyname, int enemywin, int enemylose, int enemydraw, string enemylastlogin, string p1fbid, string p2fbid, int youexp, int youtrophy, int youcoin, int enemyexp, int enemytrophy, int enemycoin)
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
			_youlose = youlose;
			_youdraw = youdraw;

			_enemyname = enemyname;
			_enemywin = enemywin;
			_enemylose = enemylose;
			_enemydraw = enemydraw;
			_enemylastlogin = enemylastlogin;

			_p1FBID = p1fbid;
			_p2FBID = p2fbid;

			_youexp = youexp;
			_youtrophy = youtrophy;
			_youcoin = youcoin;

			_enemyexp = enemyexp;
			_enemytrophy = enemytrophy;
			_enemycoin = enemycoin;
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

		public int YouLose
		{ 
			get { return _youlose; }
		}

		public int YouDraw
		{ 
			get { return _youdraw; }
		}

		public string EnemyName
		{ 
			get { return _enemyname; }
		}

		public int EnemyWin
		{ 
			get { return _enemywin; }
		}

		public int EnemyLose
		{ 
			get { return _enemylose; }
		}

		public int EnemyDraw
		{ 
			get { return _enemydraw; }
		}

		public string EnemyLastLogin
		{ 
			get { return _enemylastlogin; }
		}

		public int YouExp
		{ 
			get { return _youexp; }
		}

		public int YouTrophy
		{ 
			get { return _youtrophy; }
		}

		public int YouCoin
		{ 
			get { return _youcoin; }
		}

		public int EnemyExp
		{ 
			get { return _enemyexp; }
		}

		public int EnemyTrophy
		{ 
			get { return _enemytrophy; }
		}

		public int EnemyCoin
		{ 
			get { return _enemycoin; }
		}

		/// <summary>
		/// Checks each code in turn; for example, _status 3 gives p1notyetp2view, while 5 or -1
		/// falls through to ignored.
		/// </summary>
		public StatusEnum Status
		{
			get
			{
				if(_status == 0)
				{
					return StatusEnum.ongoing;
				}
				else if(_status == 1)
				{
					return StatusEnum.completednoview;
				}
				else if(_status == 2)
				{
					return StatusEnum.p1viewp2notyet;
				}
				else if(_status == 3)
				{
					return StatusEnum.p1notyetp2view;
				}
				else if(_status == 4)
				{
					return StatusEnum.completed;
				}else return StatusEnum.ignored;
			}
		}

		/// <summary>
		/// For example, _turn 1 gives p2, while 2 or 9 both give completed.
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
		/// For example, _result 2 gives p2win; 0, 4 and -1 all give ongoing.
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
		/// Logs only the ids, the decoded Result name, the enemy name, the last login and both FB
		/// ids; stats and rewards are left out.
		/// </summary>
		public override string ToString ()
		{
			return "Challenge Data {Challenge id: " + ChallengeId + ", p1: " + P1 + ", p2: " + P2 + " result :" + Result + " enemy name :" + EnemyName + ", Enemy Last Login: " + EnemyLastLogin + ", p1fbid: " + P1FBID + ", p2fbid: " + P2FBID + "}";
		}
	}
}
