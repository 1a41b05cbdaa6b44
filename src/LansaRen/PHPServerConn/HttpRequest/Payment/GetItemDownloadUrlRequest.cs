/*
 * Requests the download URL of one shop item by its numeric id and delivers it, or errorAppCode,
 * to a listener.
 */
using System;

using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Payment{
	public class GetItemDownloadUrlRequest: AuthBaseRequest  {

		/// <summary>
		/// Starts as a no-op delegate, so both handlers invoke it without a null check. Assigning
		/// null to it would make those calls throw NullReferenceException.
		/// </summary>
		public Action<ItemDownloadUrlActionResult> OnItemDownloadUrlActionComplete = delegate(ItemDownloadUrlActionResult obj){};

		public GetItemDownloadUrlRequest () {}

		public bool SendRequest(int itemId){
			JSONObject data = new JSONObject ();
			data.AddField ("item_id", itemId);
			
			return ProcessRequest(SingletonX<ServerSetting>.Instance.shopGetItemUrl, data);
		}
			
		protected override void OnRequestComplete ()
		{
			// ToString accepts any value type for url, but a missing key gives null and throws
			// here.
			string url = this.Output ["url"].ToString ();

			OnItemDownloadUrlActionComplete (new ItemDownloadUrlActionResult (url));
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();

			OnItemDownloadUrlActionComplete (new ItemDownloadUrlActionResult(errorAppCode));
		}

	}
}
