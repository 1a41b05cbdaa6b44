namespace LansaRen.PHPServerConn.Data
{
	/// <summary>
	/// Progress of a comic in an episode: its id, whether it is unlocked and whether the child found it.
	/// </summary>
	public class ComicProgressData : SimpleProgressData
	{
		private bool _isFound;

		public ComicProgressData(string id, bool isLock, bool isFound) : base(id, isLock)
		{
			_isFound = isFound;
		}

		public bool IsFound
		{
			get { return _isFound; }
		}
	}

	/// <summary>
	/// Progress of a trivium in an episode: its id, whether it is unlocked and whether the child found it.
	/// </summary>
	public class TriviumProgressData : SimpleProgressData
	{
		private bool _isFound;

		public TriviumProgressData(string id, bool isLock, bool isFound) : base(id, isLock)
		{
			_isFound = isFound;
		}

		public bool IsFound
		{
			get { return _isFound; }
		}
	}

	/// <summary>
	/// Progress of an Islamic encyclopedia entry in an episode: its id, whether it is unlocked and whether the child found it.
	/// </summary>
	public class IslamicEncyclopediaProgressData : SimpleProgressData
	{
		private bool _isFound;

		public IslamicEncyclopediaProgressData(string id, bool isLock, bool isFound) : base(id, isLock)
		{
			_isFound = isFound;
		}

		public bool IsFound
		{
			get { return _isFound; }
		}
	}
}
