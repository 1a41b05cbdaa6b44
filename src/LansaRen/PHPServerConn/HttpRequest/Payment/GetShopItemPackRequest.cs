/*
 * Asks the server for the item packs of one shop item and turns the returned pkg_list into an
 * ItemPackData array. Every SendRequest overload ends in the int overload, which puts item_id in a
 * JSON body and passes it to the inherited ProcessRequest. The base class later calls
 * OnRequestComplete or OnRequestError. Each outcome goes to two listeners: a one-shot callback
 * captured at send time and cleared after use, and the persistent OnGetShopItemPackRequestComplete
 * delegate. GetShopItemActionResult carries either the pack array or the error code.
 */
using LansaRen.Core.Util;
using System.Collections;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
using UnityEngine;
using System;
namespace LansaRen.PHPServerConn.HttpRequest.Payment
{
    public class GetShopItemPackRequest:AuthBaseRequest
    {
        /// <summary>
        /// One-shot listener for the pending request. It is stored only when ProcessRequest permits
        /// the send and is set back to null after it fires.
        /// </summary>
        private Action<GetShopItemActionResult> _callback;

        /// <summary>
        /// Persistent listener that stays attached across requests. It receives every success and
        /// every error result, after the one-shot callback.
        /// </summary>
        public Action<GetShopItemActionResult> OnGetShopItemPackRequestComplete;

        public GetShopItemPackRequest() : base()
        {
            
        }

        public void SendRequest(ItemData itemData)
        {
            // Passing null means only the persistent delegate hears about this request.
            SendRequest(itemData.Id, null);
        }
        

        public void SendRequest(ItemData itemData, Action<GetShopItemActionResult> callback)
        {
            SendRequest(itemData.Id, callback);
        }

        public void SendRequest(int itemId)
        {
            SendRequest(itemId, null);
        }

        public void SendRequest(int itemId, Action<GetShopItemActionResult> callback)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("item_id", itemId);

            // The callback is stored only when ProcessRequest returns true. A refused send leaves
            // _callback as it was before.
            bool isPermited = ProcessRequest(ServerSetting.Instance.shopGetShopItemPackList, jSON, true);
            if (isPermited)
            {
                _callback = callback;
            }
            
        }

        protected override void OnRequestComplete()
        {
            // pkg_list must be an ArrayList of Hashtables. An empty list yields a zero-length
            // array, not null.
            ArrayList packList = (ArrayList)Output["pkg_list"];
            ItemPackData[] dataList = new ItemPackData[packList.Count];
            for (int i = 0; i < dataList.Length; i++)
            {
                Hashtable packHashtable = (Hashtable)packList[i];
                // id is read through int.Parse on its text form, so a string or a number both
                // work. coin_cost and item_amount are unboxed directly and must arrive as boxed
                // int, or the cast throws InvalidCastException.
                int id = int.Parse(packHashtable["id"].ToString());
                string name = (string)packHashtable["name"];
                string desc = (string)packHashtable["desc"];
                int coinCost = (int) packHashtable["coin_cost"];
                int itemAmount = (int)packHashtable["item_amount"];
                // ItemPackData takes the item amount before the coin cost, the reverse of the
                // order in which they are read above.
                dataList[i] = new ItemPackData(id,name,desc,itemAmount, coinCost);
            }

            if (_callback != null)
            {
                // The callback and the event each get their own result object, but both share the
                // same dataList array.
                _callback(new GetShopItemActionResult(dataList));
                _callback = null;
            }

            if (OnGetShopItemPackRequestComplete != null)
            {
                OnGetShopItemPackRequestComplete(new GetShopItemActionResult(dataList));
            }
        }

        protected override void OnRequestError()
        {
            // The base handler runs first, so errorAppCode is presumably set before it is copied
            // into the results below.
            base.OnRequestError();
            
            if (_callback != null)
            {
                // Error results carry only errorAppCode, and DataList stays null.
                _callback(new GetShopItemActionResult(errorAppCode));
                _callback = null;
            }

            if (OnGetShopItemPackRequestComplete != null)
            {
                OnGetShopItemPackRequestComplete(new GetShopItemActionResult(errorAppCode));
            }
        }
    }
    
    public class GetShopItemActionResult : BaseActionResult
    {
        /// <summary>
        /// Null in error results, because the error constructor never assigns it.
        /// </summary>
        private ItemPackData[] _dataList;

        public ItemPackData[] DataList
        {
            get { return _dataList; }
        }

        public GetShopItemActionResult(ItemPackData[] dataList)
        {
            _dataList = dataList;
        }

        public GetShopItemActionResult(int errorCode) : base(errorCode)
        {
            
        }
    }
}
