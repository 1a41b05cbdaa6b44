/*
 * Describes an item pack: an id, a name, a description, how many items it holds and an integer
 * price, all set once and read-only.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class ItemPackData
	{
		private int _id;
		private string _name;
		private string _desc;
		private int _amount;
		private int _price;

		public ItemPackData(int id, string name, string desc, int amount, int price)
		{
			_id = id;
			_name = name;
			_desc = desc;
			_amount = amount;
			_price = price;
		}

		public int Id
		{
			get { return _id; }
		}

		public string Name
		{ 
			get { return _name; }
		}

		public string Desc
		{ 
			get { return _desc; }
		}

		public int Amount
		{ 
			get { return _amount; }
		}

		public int Price
		{ 
			get { return _price; }
		}

	}
}
