/*
 * Describes the result of setting up a new challenge from the p2 side: the challenge id, the
 * opponent's character, attack, defense, id, name, trophies and FB id, plus a flag for whether the
 * opponent is a dummy. Everything is read-only after construction.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class CreateChallengeData
	{
		/// <summary>
		/// Declaration order gives RealPerson 0 and Dummy 1, but IsDummy does not cast; it tests
		/// only for zero.
		/// </summary>
		public enum IsDummyEnum
		{
			RealPerson,
			Dummy
		}
		
		private int _challengeid;
		private int _p2chara;
		private int _p2attack;
		private int _p2deffense;
		private int _player2;
		/// <summary>
		/// This raw flag is decoded by IsDummy; any nonzero value counts as a dummy.
		/// </summary>
		private int _isdummy;
		private string _p2name;
		private int _p2trophy;
		private string _p2fbid;

		public CreateChallengeData(int challengeid, int p2chara, int p2attack, int p2deffense, int player2, int isdummy, string p2name, int p2trophy, string p2fbid)
		{
			_challengeid = challengeid;
			_p2chara = p2chara;
			_p2attack = p2attack;
			_p2deffense = p2deffense;
			_player2 = player2;
			_isdummy = isdummy;
			_p2name = p2name;
			_p2trophy = p2trophy;
			_p2fbid = p2fbid;
		}

		public int ChallengeId
		{ 
			get { return _challengeid; }
		}

		public int P2Chara
		{ 
			get { return _p2chara; }
		}

		public int P2Attack
		{ 
			get { return _p2attack; }
		}

		public int P2Deffense
		{ 
			get { return _p2deffense; }
		}

		public int Player2
		{ 
			get { return _player2; }
		}

		public string P2Name
		{ 
			get { return _p2name; }
		}

		public int P2Trophy
		{ 
			get { return _p2trophy; }
		}
		
		public string P2FBID
		{ 
			get { return _p2fbid; }
		}

		/// <summary>
		/// For example, _isdummy 0 gives RealPerson, and 1, 2 or -1 all give Dummy.
		/// </summary>
		public IsDummyEnum IsDummy
		{
			get
			{
				if(_isdummy == 0)
				{
					return IsDummyEnum.RealPerson;
				}else return IsDummyEnum.Dummy;
			}
		}

		/// <summary>
		/// Prints IsDummy by its enum name, not as the raw flag.
		/// </summary>
		public override string ToString ()
		{
			return "Create Challenge Data {challenge id: " + ChallengeId + " p2 chara: " + P2Chara + " p2 atk: " + P2Attack + " p2 deff: " + P2Deffense + " p2 id: " + Player2 + " is dummy : " + IsDummy + " p2 name : " + P2Name + " P2 trophy : " + P2Trophy + " P2 FBID : " + P2FBID + "}";
		}
	}
}
