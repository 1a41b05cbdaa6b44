/*
 * Caches leaderboard data for one period across four duration slots. Each slot keeps the viewer's
 * rank and a dictionary of fetched pages keyed by page number. Initialize must be called before
 * SetData or Save, because it creates the slot array and each slot's dictionary; calling either
 * first hits a null reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LansaRen.PHPServerConn.Data
{
	public class LeaderboardPeriodData
	{
		/// <summary>
		/// One fetched page. The defaults are an empty id, DateTime with 0 ticks and an empty row
		/// array, so an unfetched page reads as empty instead of null.
		/// </summary>
		internal class LeaderboardPageData
		{
			internal string _id = string.Empty;
			internal DateTime _updatedTime = new DateTime(0);
			internal LeaderboardData[] _leaderboardList = new LeaderboardData[0];
		
			public LeaderboardPageData ()
			{
			}
			
			public void Initialize(string id)
			{
				_id = id;
			}
			
			public void Save()
			{
			}
		}
		
		internal class LeaderboardDurationData
		{
			internal string _id;
			
			/// <summary>
			/// Shows "-" until SetData supplies a rank.
			/// </summary>
			internal string _myRank = "-";
			internal Dictionary<int, LeaderboardPageData> _pages;
			
			public LeaderboardDurationData()
			{
			}
			
			public void Initialize(string id)
			{
				_id = id;
				_pages = new Dictionary<int, LeaderboardPageData>();
			}
			
			/// <summary>
			/// Returns the stored page, or a new empty page that is not added to the dictionary, so
			/// reading a missing page does not change the cache.
			/// </summary>
			internal LeaderboardPageData GetPage(int page)
			{
				if(_pages.ContainsKey(page))
				{
					return _pages[page];
				}
				else
				{
					return new LeaderboardPageData();
				}
			}
			
			public void Save()
			{
			}
			
			public void SetData(string rank)
			{
				_myRank = rank;
			
			}
			
			/// <summary>
			/// Keeps the rank, and the rows as that page, stamped with the time they came.
			/// </summary>
			public void SetData(string rank, LeaderboardData[] data, int page)
			{
				SetData(rank);
				// Replaces any page already stored under that number; the page takes the slot's id
				// and is stamped with the local DateTime.Now.
				_pages[page] = new LeaderboardPageData { _id = _id, _leaderboardList = data, _updatedTime = DateTime.Now };
			}
		}
		
		private string _id;
		internal LeaderboardDurationData[] _durationData;

		public LeaderboardPeriodData()
		{
		}
		
		public void Initialize()
		{
			Initialize(null);
		}

		/// <summary>
		/// The id is "default" when period is null, otherwise period.Id as text, so Id 12 gives
		/// "12". All four slots share that id, and calling this again discards every cached rank
		/// and page.
		/// </summary>
		public void Initialize(PeriodData period)
		{
			if(period == null)
			{
				_id = "default";	
			}
			else
			{
				_id = period.Id.ToString();
			}
			
			_durationData = new LeaderboardDurationData[4];
			for(int i = 0; i < 4; i++)
			{
				_durationData[i] = new LeaderboardDurationData();
				_durationData[i].Initialize(_id);
			}
		
		}
		
		public void Save()
		{
			for(int i = 0; i < 4; i++)
			{
				_durationData[i].Save();
			}
		}
		
		/// <summary>
		/// durationIdx must be 0 to 3; any other value throws IndexOutOfRangeException.
		/// </summary>
		public void SetData(int durationIdx, string rank)
		{
			_durationData[durationIdx].SetData(rank);
		}
		
		public void SetData(int durationIdx, string rank, LeaderboardData[] data, int page)
		{
			_durationData[durationIdx].SetData(rank, data, page);
		}
	}
}
