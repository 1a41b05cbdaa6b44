/*
 * Carries the parent account and its children as read-only objects, each filled by one constructor
 * call; no field is assigned anywhere else. Arrays are kept and handed out by reference, so a
 * caller that changes one changes what every other reader sees.
 */
namespace LansaRen.PHPServerConn.Data
{
	/// <summary>
	/// The parent account as the server sends it: its children, membership and VIP flags, and the
	/// seasons newly unlocked for it.
	/// </summary>
	public class GARRETRAUserData
	{
		private string _id;
		private string _name;
		private string _email;
		private int _passLength;
		private ChildUserData[] _childs;
		private bool _isPremiumMember;
		private bool _isNewsletterSub;
		private int _totalNewChildNews;
		private int _totalNewMessage;
		private bool[] _vipStatus;
		private string[] _unlockedSeasons;

		/// <summary>
		/// Arguments map to fields in order; the two adjacent int counts share a type, so a swapped
		/// pair still compiles.
		/// </summary>
		public GARRETRAUserData(string id, string name, string email, int passLength, ChildUserData[] childs, bool isPremiumMember,
			bool isNewsletterSub, int totalNewChildNews, int totalNewMessage, bool[] vipStatus, string[] unlockedSeasons)
		{
			_id = id;
			_name = name;
			_email = email;
			_passLength = passLength;
			_childs = childs;
			_isPremiumMember = isPremiumMember;
			_isNewsletterSub = isNewsletterSub;
			_totalNewChildNews = totalNewChildNews;
			_totalNewMessage = totalNewMessage;
			_vipStatus = vipStatus;
			_unlockedSeasons = unlockedSeasons;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public ChildUserData[] Childs
		{
			get { return _childs; }
		}

		public bool IsPremiumMember
		{
			get { return _isPremiumMember; }
		}

		/// <summary>
		/// No length or null check is made here; the array is exactly what the caller passed.
		/// </summary>
		public bool[] VipStatus
		{
			get { return _vipStatus; }
		}

		public string[] UnlockedSeasons
		{
			get { return _unlockedSeasons; }
		}
	}

	/// <summary>
	/// One child of the parent account, with whether it is locked.
	/// </summary>
	public class ChildUserData
	{
		private string _id;
		private string _name;
		private bool _isLock;

		/// <summary>
		/// A child's data is set once here; IsLock reports the flag exactly as given.
		/// </summary>
		public ChildUserData(string id, string name, bool isLock)
		{
			_id = id;
			_name = name;
			_isLock = isLock;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public bool IsLock
		{
			get { return _isLock; }
		}
	}
}
