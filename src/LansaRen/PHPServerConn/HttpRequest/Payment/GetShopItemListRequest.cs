/*
 * Fetches the shop item list together with the user's coin count, sending an optional list of
 * tags, and hands both to one listener. SendRequest puts the tags under a tags field and posts
 * them. OnRequestComplete converts each item_list entry into ItemData and then reads coin, while
 * OnRequestError reports errorAppCode.
 */
using System;
using System.Collections;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

using DebugHelper = LansaRen.Core.Helper.DebugHelper;

namespace LansaRen.PHPServerConn.HttpRequest.Payment{
	public class GetShopItemListRequest : AuthBaseRequest {
		public Action<ShopItemsActionResult> OnGetShopItemsRequestComplete;

		public GetShopItemListRequest () {}

		public void SendRequest(){
			// Passing the literal null to a params parameter binds it to the array itself, not to
			// a one-element array. The overload below therefore sees tags as null and sends an
			// empty tags object; the returned bool is discarded.
			SendRequest (null);
        }
			
		public bool SendRequest(params string[] tags) {
			JSONObject data = new JSONObject ();

			JSONObject tagsJson = new JSONObject ();
			if (tags != null) {
				for (int i = 0; i < tags.Length; i++) {
					tagsJson.Add (tags [i]);
				}
			}

			data.AddField ("tags", tagsJson);
			return ProcessRequest (SingletonX<ServerSetting>.Instance.shopGetShopItemList, data);
		}

		protected override void OnRequestComplete ()
		{
			ArrayList items = (ArrayList)this.Output["item_list"];
			ItemData []itemData = new ItemData[items.Count];

			for (int i = 0; i < itemData.Length; i++) {
				Hashtable item = (Hashtable)items [i];
				// id is parsed from its text, so a boxed int 42 and the string "42" both give 42.
				// amount, by contrast, must already be a boxed int.
				int id = int.Parse(item ["id"].ToString());
				string name = (string)item ["name"];
				int amount = (int)item ["amount"];
				ArrayList tagsAL = (ArrayList)item ["tags"];
				string additionalData = (string)item["additional_data"];
				string [] tags;

				// A missing tags key gives an empty array, so this code never hands ItemData null
				// tags.
				if(tagsAL != null){
					int length = tagsAL.Count;
					tags = new string[length];
					
					for(int j=0; j<length; j++){
						tags [j] = tagsAL [j].ToString ();
					}
				}else{
					tags = new string[0];
				}

				itemData[i] = new ItemData (id, name, amount, tags, additionalData);
			}

			// coin must be a boxed int. It is read only after every item has been built.
			int UserCoin = (int)this.Output ["coin"];

			if(OnGetShopItemsRequestComplete != null){
				OnGetShopItemsRequestComplete (new ShopItemsActionResult (itemData, UserCoin));
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if(OnGetShopItemsRequestComplete != null){
				OnGetShopItemsRequestComplete (new ShopItemsActionResult (errorAppCode));
			}
		}
	}

	public class ShopItemsActionResult : BaseActionResult {
		private ItemData[] _items;
		private int _userCoin;

		public ShopItemsActionResult (ItemData[] items, int UserCoin) {
			this._items = items;
			this._userCoin = UserCoin;
		}

		public ShopItemsActionResult(int errorCode): base(errorCode){}

		public ItemData[] Items{ get { return _items; } }
		public int UserCoin{ get { return _userCoin; } }
	}
}
