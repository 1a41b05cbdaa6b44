/*
 * Describes a player picked as a possible opponent: id, FB id, name, win/lose/draw counts,
 * trophies and one experience value for each of six character slots. Everything is set once
 * through the constructor and is read-only.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class RandomPlayerData
	{
		private int _id;
		private string _name;
		private string _fbid;
		private int _win_count;
		private int _lose_count;
		private int _draw_count;
		private int _trophy;
		/// <summary>
		/// There are exactly six per-character exp fields, so a seventh character would need a new
		/// field, parameter and property.
		/// </summary>
		private int _character1_exp;
		private int _character2_exp;
		private int _character3_exp;
		private int _character4_exp;
		private int _character5_exp;
		private int _character6_exp;

		/// <summary>
		/// fbid comes before name here, unlike the field order; both are strings, so swapping them
		/// compiles without error.
		/// </summary>
		public RandomPlayerData(int id, string fbid, string name, int wincount, int losecount, int drawcount, int trophy, int character1exp, int character2exp, int character3exp, int character4exp, int character5exp, int character6exp)
		{
			_id = id;
			_fbid = fbid;
			_name = name;
			_win_count = wincount;
			_lose_count = losecount;
			_draw_count = drawcount;
			_trophy = trophy;
			_character1_exp = character1exp;
			_character2_exp = character2exp;
			_character3_exp = character3exp;
			_character4_exp = character4exp;
			_character5_exp = character5exp;
			_character6_exp = character6exp;
		}

		public int Id
		{ 
			get { return _id; }
		}

		public string FBId
		{
			get { return _fbid; }
		}

		public string Name
		{ 
			get { return _name; }
		}

		public int WinCount
		{ 
			get { return _win_count; }
		}

		public int LoseCount
		{ 
			get { return _lose_count; }
		}

		public int DrawCount
		{ 
			get { return _draw_count; }
		}

		public int Trophy
		{ 
			get { return _trophy; }
		}

		public int Character1Exp
		{ 
			get { return _character1_exp; }
		}

		public int Character2Exp
		{ 
			get { return _character2_exp; }
		}

		public int Character3Exp
		{ 
			get { return _character3_exp; }
		}

		public int Character4Exp
		{ 
			get { return _character4_exp; }
		}

		public int Character5Exp
		{ 
			get { return _character5_exp; }
		}

		public int Character6Exp
		{ 
			get { return _character6_exp; }
		}

		/// <summary>
		/// Logs only the id, name, trophies and FB id; the counts and exp values are left out.
		/// </summary>
		public override string ToString ()
		{
			return "RandomPlayerData {id: " + Id + ", Name: " + Name + ", Trophy: " + Trophy + ", FBid: " + FBId + "}";
		}

	}
}
