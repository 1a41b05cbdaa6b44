/*
 * Describes a coin pack that can be bought: an SKU id, a display name, a base coin amount, bonus
 * coins and a float price. All are set once through the constructor and are read-only afterwards.
 */
using UnityEngine;

namespace LansaRen.PHPServerConn.Data
{
	public class CoinPackData
	{
		private string _skuId;
		private string _name;
		private int _coinAmount;
		private int _coinBonus;
		private float _price;

		public CoinPackData(string skuId, string name, int coinAmount, int coinBonus, float price)
		{
			_skuId = skuId;
			_name = name;
			_coinAmount = coinAmount;
			_coinBonus = coinBonus;
			_price = price;
		}

		public string SkuId
		{
			get { return _skuId; }
		}

		public string Name
		{ 
			get { return _name; }
		}

		public int CoinAmount
		{ 
			get { return _coinAmount; }
		}

		public int CoinBonus
		{ 
			get { return _coinBonus; }
		}

		public float Price
		{ 
			get { return _price; }
		}

	}
}
