/*
 * Wraps a single raw recent-status code and decodes it into StatusEnum when RecentStatus is read.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class RecentStatusData
	{
		/// <summary>
		/// Has the same first five names as ChallengeData.StatusEnum but no ignored value.
		/// </summary>
		public enum StatusEnum
		{
			ongoing,
			completednoview,
			p1viewp2notyet,
			p1notyetp2view,
			completed
		}
		
		private int _recentstatus;

		public RecentStatusData(int recentstatus)
		{
			_recentstatus = recentstatus;
		}

		/// <summary>
		/// Codes 0 to 3 map to the first four values; every other code becomes completed, for
		/// example 4, 9 or -1.
		/// </summary>
		public StatusEnum RecentStatus
		{
			get
			{
				if(_recentstatus == 0)
				{
					return StatusEnum.ongoing;
				}
				else if(_recentstatus == 1)
				{
					return StatusEnum.completednoview;
				}
				else if(_recentstatus == 2)
				{
					return StatusEnum.p1viewp2notyet;
				}
				else if(_recentstatus == 3)
				{
					return StatusEnum.p1notyetp2view;
				}
				else return StatusEnum.completed;
			}
		}

		public override string ToString ()
		{
			return "Recent Status Data {Recent Status: " + RecentStatus + "}";
		}
	}
}
