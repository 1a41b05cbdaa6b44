/*
 * Fetches the commons list from the garretraGetCommons endpoint held in the ServerSetting
 * singleton. Each entry becomes a CommonData holding an id, a client id and a main bundle version.
 * SendRequest passes an empty JSONObject. OnRequestComplete converts Output["commons"] through
 * processCommon and sends a GetCommonsResult to OnGetCommonsRequestCompleted. OnRequestError sends
 * the same delegate a result holding errorAppCode, with Commons left null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetCommonsRequest : AppBaseRequest
	{
		public Action<GetCommonsResult> OnGetCommonsRequestCompleted;
		
		public GetCommonsRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetCommons, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<CommonData> commons = new List<CommonData>();
			
			// An empty commons array gives an empty, non-null Commons array, while a null value
			// throws at ar.Count.
			var ar = (System.Collections.ArrayList) Output["commons"];
			
			for (int i = 0; i < ar.Count; i++) {
				commons.Add(processCommon((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetCommonsRequestCompleted != null) {
				OnGetCommonsRequestCompleted(new GetCommonsResult(commons.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetCommonsRequestCompleted != null) {
				OnGetCommonsRequestCompleted(new GetCommonsResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// A missing main_asset_bundle_version throws when unboxed; a missing _id or client_id
		/// gives null.
		/// </summary>
		private CommonData processCommon(System.Collections.Hashtable data)
		{
			CommonData result = new CommonData(
				(string) data["_id"],
				(string) data["client_id"],
				(int) data["main_asset_bundle_version"]
			);
			
			return result;
		}
	}
	
	public class GetCommonsResult : Core.Base.BaseActionResult
	{
		private CommonData[] _commons;

		public GetCommonsResult(CommonData[] commons)
		{
			_commons = commons;
		}
		
		public GetCommonsResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public CommonData[] Commons {
			get {
				return _commons;
			}
		}
	}
	
	/// <summary>
	/// Has no name field, so ToString shows only Id and ClientId.
	/// </summary>
	public class CommonData
	{
		private string _id;
		private string _clientId;
		private int _mainAssetBundleVersion;
		
		public CommonData(string id, string clientId, int mainAssetBundleVersion)
		{
			_id = id;
			_clientId = clientId;
			_mainAssetBundleVersion = mainAssetBundleVersion;
		}
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		
		public override string ToString()
		{
			return string.Format("[CommonData: Id={0}, ClientId={1}]", Id, ClientId);
		}
	}
}
