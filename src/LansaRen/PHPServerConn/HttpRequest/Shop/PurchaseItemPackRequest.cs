/*
 * Sends a purchase of one item pack by id and reports the coin balance the server returns. It
 * follows the same pattern as the shop item request: every overload builds a JSON body with
 * pack_id. A one-shot callback is stored only if ProcessRequest permits the send and is cleared
 * after it fires. OnGetitemPackRequestComplete is the persistent listener that hears every
 * outcome.
 */
using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
using UnityEngine;
using System;
namespace LansaRen.PHPServerConn.HttpRequest.Shop
{
	public class PurchaseItemPackRequest:AuthBaseRequest
	{
		/// <summary>
		/// Persistent listener. It is invoked after the one-shot callback on both success and
		/// error.
		/// </summary>
		public Action<PurchaseItemPackActionResult> OnGetitemPackRequestComplete;
		private Action<PurchaseItemPackActionResult> _callback;

		public PurchaseItemPackRequest() : base()
		{
		}

		public void SendRequest(ItemPackData itemPack)
		{
			SendRequest(itemPack.Id, null);
		}

		public void SendRequest(int itemPackId)
		{
			SendRequest(itemPackId, null);
		}

		public void SendRequest(ItemPackData itemPack, Action<PurchaseItemPackActionResult> callback)
		{
			SendRequest(itemPack.Id, callback);
		}

		public void SendRequest(int  itemPackId, Action<PurchaseItemPackActionResult> callback)
		{
			JSONObject jSON = new JSONObject();
			jSON.AddField("pack_id", itemPackId);

			bool isPermited = ProcessRequest(ServerSetting.Instance.shopPurchaseItemPack, jSON, true);
			if (isPermited)
			{
				// A refused send does not overwrite a previously stored callback.
				_callback = callback;
			}
		}

		protected override void OnRequestComplete()
		{
			// coin must be a boxed int in the response, or the unboxing cast throws.
			int currentCoin = (int)Output["coin"];

			if (_callback != null)
			{
				_callback(new PurchaseItemPackActionResult(currentCoin));
				// Cleared so that a later send without a callback cannot fire this listener a
				// second time.
				_callback = null;
			}

			if (OnGetitemPackRequestComplete != null)
			{
				OnGetitemPackRequestComplete(new PurchaseItemPackActionResult(currentCoin));
			}
		}

		protected override void OnRequestError()
		{
			base.OnRequestError();

			if (_callback != null)
			{
				// The first argument is ignored by that constructor, so CurrentCoin in error
				// results is 0.
				_callback(new PurchaseItemPackActionResult(0, errorAppCode));
				_callback = null;
			}

			if (OnGetitemPackRequestComplete != null)
			{
				OnGetitemPackRequestComplete(new PurchaseItemPackActionResult(0, errorAppCode));
			}
		}
	}

	public class PurchaseItemPackActionResult : BaseActionResult
	{
		private int _currentCoin;

		public int CurrentCoin
		{
			get { return _currentCoin; }
		}

		public PurchaseItemPackActionResult(int currentCoin)
		{
			_currentCoin = currentCoin;
		}

		/// <summary>
		/// Only the error code reaches the base class. _currentCoin keeps its default of 0.
		/// </summary>
		public PurchaseItemPackActionResult(int currentCoin, int errorCode) : base(errorCode)
		{
			
		}
	}
}
