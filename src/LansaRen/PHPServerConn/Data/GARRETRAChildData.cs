/*
 * Three nested read-only records describe one child's progress. GARRETRAChildData holds an array
 * of ArcProgressData, each arc holds an array of EpisodeProgressData, and each episode holds
 * per-activity progress objects such as SimpleProgressData, MiniGameProgressData and
 * RealLifeQuestProgressData. Constructors store every argument as given, null included. Arrays are
 * returned by reference, so a caller who changes an element changes the stored data too.
 */
using System;
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	/// <summary>
	/// Progress for one episode: its lock flag, two trophy flags, quiz stars, play duration,
	/// completion date and the progress of each activity inside it.
	/// </summary>
	public class EpisodeProgressData
	{
		private string _id;
		private bool _isLock;
		private bool _bookTrophyCompleted;
		private bool _additionalTrophyCompleted;
		private int _quizStar;
		private long _playDuration;
		private DateTime _completedDate;
		private RealLifeQuestProgressData _realLifeQuest;
		private MiniGameProgressData[] _miniGames;
		private SimpleProgressData[] _foundCharacters;
		private SimpleProgressData _kartukebaikan;
		private ComicProgressData _comic;
		private TriviumProgressData _trivium;
		private IslamicEncyclopediaProgressData[] _islamicEncyclopedia;
		
		/// <summary>
		/// Assignment order differs from parameter order for trivium and islamicEncyclopedia, which
		/// has no effect; nothing is validated or copied.
		/// </summary>
		public EpisodeProgressData (string id, bool isLock, bool bookTrophyComp, bool addTrophyComp, int quizStar, long playDuration, DateTime completedDate, RealLifeQuestProgressData realLifeQuest, MiniGameProgressData[] miniGames, SimpleProgressData[] foundCharacters, SimpleProgressData kartukebaikan, ComicProgressData comic, TriviumProgressData trivium, IslamicEncyclopediaProgressData[] islamicEncyclopedia)
		{
			_id = id;
			_isLock = isLock;
			_bookTrophyCompleted = bookTrophyComp;
			_additionalTrophyCompleted = addTrophyComp;
			_quizStar = quizStar;
			_playDuration = playDuration;
			_completedDate = completedDate;
			_realLifeQuest = realLifeQuest;
			_miniGames = miniGames;
			_foundCharacters = foundCharacters;
			_kartukebaikan = kartukebaikan;
			_comic = comic;
			_islamicEncyclopedia = islamicEncyclopedia;
			_trivium = trivium;
		}

		public string Id
		{
			get { return _id; }
		}

		public bool IsLock
		{
			get { return _isLock; }
		}

		public bool BookTrophyCompleted
		{
			get { return _bookTrophyCompleted; }
		}

		public bool AdditionalTrophyCompleted
		{
			get { return _additionalTrophyCompleted; }
		}

		public int QuizStar
		{
			get { return _quizStar; }
		}

		public long PlayDuration
		{
			get { return _playDuration; }
		}

		public DateTime CompletedDate
		{
			get { return _completedDate; }
		}

		public RealLifeQuestProgressData RealLifeQuest
		{
			get { return _realLifeQuest; }
		}

		/// <summary>
		/// These are per-episode star records of MiniGameProgressData; GARRETRAChildData.MiniGames
		/// holds the separate grinding records.
		/// </summary>
		public MiniGameProgressData[] Minigames
		{
			get { return _miniGames; }
		}

		public SimpleProgressData[] FoundCharacters
		{
			get { return _foundCharacters; }
		}

		/// <summary>
		/// This single SimpleProgressData gives only an id and a lock flag for the item it tracks.
		/// </summary>
		public SimpleProgressData Kartukebaikan
		{
			get { return _kartukebaikan; }
		}

		public ComicProgressData Comic
		{
			get { return _comic; }
		}

		public TriviumProgressData Trivium
		{
			get { return _trivium; }
		}

		public IslamicEncyclopediaProgressData[] IslamicEncyclopedia
		{
			get { return _islamicEncyclopedia; }
		}
	}

	/// <summary>
	/// Progress for one arc: its id, completion date, lock flag, whether it has been played, and
	/// its episodes.
	/// </summary>
	public class ArcProgressData
	{
		private string _id;
		private DateTime _completedDate;
		private bool _isLock;
		private EpisodeProgressData[] _episodes;
		private bool _hasPlayed;
		
		/// <summary>
		/// The short form sets only id and lock. Completeddate stays default(DateTime), which is
		/// DateTime.MinValue, Episodes stays null and HasPlayed stays false, so code reading
		/// Episodes must allow for null.
		/// </summary>
		public ArcProgressData (string id, bool isLock)
		{
			_id = id;
			_isLock = isLock;
		}

		/// <summary>
		/// The full form stores every value as passed, including a null or empty episodes array.
		/// </summary>
		public ArcProgressData (string id, DateTime completedDate, bool isLock, EpisodeProgressData[] episodes, bool hasPlayed)
		{
			_id = id;
			_completedDate = completedDate;
			_isLock = isLock;
			_episodes = episodes;
			_hasPlayed = hasPlayed;
		}

		public string Id
		{
			get { return _id; }
		}

		public DateTime Completeddate
		{
			get { return _completedDate; }
		}

		public bool IsLock
		{
			get { return _isLock; }
		}

		public EpisodeProgressData[] Episodes
		{
			get { return _episodes; }
		}

		public bool HasPlayed
		{
			get { return _hasPlayed; }
		}
	}

	/// <summary>
	/// Root progress record for one child: its arcs, the EnergiKebaikan counter, the bonus trivia,
	/// encyclopedia and comic unlock lists, the grinding mini-game records and three dates.
	/// </summary>
	public class GARRETRAChildData
	{
		private string _id;
		private string _name;
		private ArcProgressData[] _arcs;
		private int _energiKebaikan;
		/// <summary>
		/// The three bonus lists reuse SimpleProgressData, so each entry carries only an id and a
		/// lock flag.
		/// </summary>
		private SimpleProgressData[] _bonusTrivia;
		private SimpleProgressData[] _bonusIslamicEncyclopedia;
		private SimpleProgressData[] _bonusComic;
		/// <summary>
		/// These are grinding records, unlike the per-episode MiniGameProgressData arrays inside
		/// each episode.
		/// </summary>
		private MiniGameGrindingProgressData[] _miniGames;
		private DateTime _lastCompletingEpisodeDate;
		/// <summary>
		/// CurrentDate is supplied by the caller rather than read from the local clock here, so
		/// comparisons against NextArcDate and LastCompletingEpisodeDate use whatever time was
		/// passed in.
		/// </summary>
		private DateTime _currentDate;
		private DateTime _nextArcDate;
		
		public GARRETRAChildData (string id, string name, ArcProgressData[] arcs, int energiKebaikan, SimpleProgressData[] bonusTrivia, 
		                     SimpleProgressData[] bonusIslamicEncyclopedia, SimpleProgressData[] bonusComic, 
		                     MiniGameGrindingProgressData[] miniGames, DateTime lastCompletingEpisodeDate,
		                     DateTime currentDate, DateTime nextArcDate)
		{
			_id = id;
			_name = name;
			_arcs = arcs;
			_energiKebaikan = energiKebaikan;
			_bonusTrivia = bonusTrivia;
			_bonusIslamicEncyclopedia = bonusIslamicEncyclopedia;
			_bonusComic = bonusComic;
			_miniGames = miniGames;
			_lastCompletingEpisodeDate = lastCompletingEpisodeDate;
			_currentDate = currentDate;
			_nextArcDate = nextArcDate;
		}
		
		public string Id
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public ArcProgressData[] Arcs
		{
			get { return _arcs; }
		}

		public int EnergiKebaikan
		{
			get { return _energiKebaikan; }
		}

		public SimpleProgressData[] BonusTrivia
		{
			get { return _bonusTrivia; }
		}

		public SimpleProgressData[] BonusIslamicEncyclopedia
		{
			get { return _bonusIslamicEncyclopedia; }
		}

		public SimpleProgressData[] BonusComic
		{
			get { return _bonusComic; }
		}

		public MiniGameGrindingProgressData[] MiniGames
		{
			get { return _miniGames; }
		}

		public DateTime LastCompletingEpisodeDate
		{
			get { return _lastCompletingEpisodeDate; }
		}

		public DateTime CurrentDate
		{
			get { return _currentDate; }
		}
		
		public DateTime NextArcDate
		{
			get { return _nextArcDate; }
		}
	}
}
