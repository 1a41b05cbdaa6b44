/*
 * Small read-only records used inside the child progress tree and for parent news.
 * SimpleProgressData pairs an id with a lock flag and is reused for several unlockable lists. The
 * other records cover answers, real-life quests and mini-game stars or grinding. Each constructor
 * copies its arguments without checks, and arrays are kept by reference.
 */
using System;
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	/// <summary>
	/// One news entry: id, title, a raw integer type, message, icon URL and creation time.
	/// </summary>
	public class ParentNewsData
	{
		private string _id;
		private string _title;
		/// <summary>
		/// The type code is stored and returned as a plain int; nothing here decodes it.
		/// </summary>
		private int _type;
		private string _message;
		private string _iconUrl;
		private DateTime _createDate;

		public ParentNewsData(string id, string title, int type, string message, string iconUrl, DateTime createDate)
		{
			_id = id;
			_title = title;
			_type = type;
			_message = message;
			_iconUrl = iconUrl;
			_createDate = createDate;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Title
		{
			get { return _title; }
		}

		public int Type
		{
			get { return _type; }
		}

		public string Message
		{
			get { return _message; }
		}

		public string IconURL
		{
			get { return _iconUrl; }
		}

		public DateTime CreateDate
		{
			get { return _createDate; }
		}
	}

	/// <summary>
	/// Shared by episode characters, Kartukebaikan and the child's bonus lists to mark whether one
	/// item is locked.
	/// </summary>
	public class SimpleProgressData
	{
		private string _id;
		private bool _isLock;
		
		public SimpleProgressData (string id, bool isLock)
		{
			_id = id;
			_isLock = isLock;
		}

		public string Id
		{
			get { return _id; }
		}

		public bool IsLock
		{
			get { return _isLock; }
		}
	}

	/// <summary>
	/// A submission: an id, the answers array as given, and when it was submitted.
	/// </summary>
	public class AnswerProgressData
	{
		private string _id;
		private AnswerData[] _answers;
		private DateTime _submitDate;
		
		public AnswerProgressData(string id, AnswerData[] answers, DateTime submitDate)
		{
			_id = id;
			_answers = answers;
			_submitDate = submitDate;
		}

		public string Id
		{
			get { return _id; }
		}

		public AnswerData[] Answers
		{
			get { return _answers; }
		}

		public DateTime SubmitDate
		{
			get { return _submitDate; }
		}
	}

	public class RealLifeQuestProgressData
	{
		/// <summary>
		/// Status is stored and returned as an int and is never converted here. By declaration
		/// order, casting gives 0 Inactive, 1 Active and 2 Complete, and any other value yields an
		/// unnamed enum value.
		/// </summary>
		public enum QuestStatus
		{
			Inactive,
			Active,
			Complete
		}
	
		private string _id;
		private string _task;
		private int _status;
		private string _arcId;
		private string _episodeId;

		/// <summary>
		/// Status comes last in the parameter list, after arcId and episodeId, unlike the field
		/// order; the three string parameters can be swapped silently.
		/// </summary>
		public RealLifeQuestProgressData(string id, string task, string arcId, string episodeId, int status)
		{
			_id = id;
			_task = task;
			_status = status;
			_arcId = arcId;
			_episodeId = episodeId;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Task
		{
			get { return _task; }
		}

		public int Status
		{
			get { return _status; }
		}

		public string ArcId
		{
			get { return _arcId; }
		}

		public string EpisodeId
		{
			get { return _episodeId; }
		}
	}
	
	/// <summary>
	/// Star count earned in one mini-game while playing through an episode.
	/// </summary>
	public class MiniGameProgressData
	{
		private string _id;
		private int _episodeStar;

		public MiniGameProgressData(string id, int episodeStar)
		{
			_id = id;
			_episodeStar = episodeStar;
		}

		public string Id
		{
			get { return _id; }
		}

		public int EpisodeStar
		{
			get { return _episodeStar; }
		}
	}

	/// <summary>
	/// Repeat-play record for a mini-game: the best or current grinding stars as given, how many
	/// times it was played, and the last play time.
	/// </summary>
	public class MiniGameGrindingProgressData
	{
		private string _id;
		private int _grindingStar;
		private int _grindingCount;
		private DateTime _lastGrindingDate;

		public MiniGameGrindingProgressData(string id, int grindingStar, int grindingCount, DateTime lastGrindingDate)
		{
			_id = id;
			_grindingStar = grindingStar;
			_grindingCount = grindingCount;
			_lastGrindingDate = lastGrindingDate;
		}

		public string Id
		{
			get { return _id; }
		}

		public int GrindingStar
		{
			get { return _grindingStar; }
		}

		public int GrindingCount
		{
			get { return _grindingCount; }
		}

		public DateTime LastGrindingDate
		{
			get { return _lastGrindingDate; }
		}
		
	}
}
