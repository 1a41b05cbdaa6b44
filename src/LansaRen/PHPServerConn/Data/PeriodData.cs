/*
 * Describes one leaderboard period by id, name and start and end flags. It also carries a rank the
 * caller can set later.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class PeriodData
	{
		private int _id;
		private string _name;
		private bool _startFlg;
		private bool _endFlg;
		/// <summary>
		/// The only writable field. The constructor does not set it, so it is null until assigned
		/// through MyRank.
		/// </summary>
		private string _myRank;

		public PeriodData(int id, string name, bool startFlg, bool endFlg)
		{
			_id = id;
			_name = name;
			_startFlg = startFlg;
			_endFlg = endFlg;
		}

		public int Id
		{
			get { return _id; }
		}

		public string Name
		{ 
			get { return _name; }
		}

		public bool StartFlg
		{ 
			get { return _startFlg; }
		}

		public bool EndFlg
		{ 
			get { return _endFlg; }
		}

		public string MyRank
		{ 
			get { return _myRank; }
			set { _myRank = value; }
		}
	}
}
