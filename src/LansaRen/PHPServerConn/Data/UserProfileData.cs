/*
 * Holds one snapshot of a user's profile as read-only values. The constructor takes all ten values
 * in a fixed order, and each property returns its field unchanged. A changed profile therefore
 * means building a new instance.
 */
namespace LansaRen.PHPServerConn.Data
{
	/// <summary>
	/// The logged-in user's profile: match record, coins and power-up counts.
	/// </summary>
	public class UserProfileData
	{
		private int _userId;
		private string _name;
		private int _trophy;
		private int _totalMatch;
		private int _win;
		private int _lose;
		private int _draw;
		private int _coin;
		private int _numBomb;
		private int _numFrenzy;

		/// <summary>
		/// Stores each argument exactly as given, with no range checks. The match counts are not
		/// checked against each other, and name may be null.
		/// </summary>
		public UserProfileData(int userId, string name, int trophy, int totalMatch, int win, int lose, int draw, int coin, int numBomb, int numFrenzy)
		{
			_userId = userId;
			_name = name;
			_trophy = trophy;
			_totalMatch = totalMatch;
			_win = win;
			_lose = lose;
			_draw = draw;
			_coin = coin;
			_numBomb = numBomb;
			_numFrenzy = numFrenzy;
		}

		public int UserId { get { return _userId; } }
		public string Name { get { return _name; } }
		public int Trophy { get { return _trophy; } }
		public int TotalMatch { get { return _totalMatch; } }
		public int Win { get { return _win; } }
		public int Lose { get { return _lose; } }
		public int Draw { get { return _draw; } }
		public int Coin { get { return _coin; } }
		public int NumBomb { get { return _numBomb; } }
		public int NumFrenzy { get { return _numFrenzy; } }
	}
}
