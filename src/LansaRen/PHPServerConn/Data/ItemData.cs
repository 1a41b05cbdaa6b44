/*
 * Describes one owned item with its id, name, owned count, tags and an extra data string. The
 * constructor also builds the thumbnail URL from the id and the ServerSetting singleton's base
 * URL.
 */
using System;
using UnityEngine;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.Data
{
	[Serializable]
	public class ItemData
	{
		private int _id;
		private string _name;
		private int _amountOwned;
		private string[] _tags;
		private string _additionalData;
		private string _thumbnailUrl;

		public ItemData (int id, string name, int amountOwned, string[] tags, string additionalData)
		{
			_id = id;
			_name = name;
			_amountOwned = amountOwned;
			_tags = tags;
			_additionalData = additionalData;
			// Left-pads the id with zeros to at least three digits: 7 becomes "007", 42 becomes
			// "042", and 1234 stays "1234".
			var serverStr = string.Empty + _id;
			while (serverStr.Length < 3)
				serverStr = "0" + serverStr;
			// The base URL is read once at construction, so a later change to
			// ServerSetting.baseUrl does not update items that already exist.
			_thumbnailUrl = SingletonX<ServerSetting>.Instance.baseUrl + "shopdownload/thumb/item_" + serverStr + ".png";
		}

		public int Id
		{
			get { return _id; }
		}
		
		public string Name
		{ 
			get { return _name; }
		}

		public int AmountOwned
		{ 
			get { return _amountOwned; }
		}

		public string[] Tags
		{ 
			get { return _tags; }
		}

		public string AdditionalData
		{ 
			get { return _additionalData; }
		}

		public string ThumbnailUrl
		{ 
			get { return _thumbnailUrl; }
		}

		public override string ToString ()
		{
			// Adds the id, name, owned count, tags and additional data after the default type text
			// from base.ToString.
			return base.ToString () + "{Id: " + Id + ", Name: " + Name + ", Owned: " + _amountOwned + ", Tags: " + Tags + ", Additional Data: " + _additionalData + "}";
		}
		
	}
}
