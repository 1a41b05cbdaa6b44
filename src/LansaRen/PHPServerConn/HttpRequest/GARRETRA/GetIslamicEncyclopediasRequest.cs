/*
 * Fetches the Islamic encyclopedia entries from the garretraGetIslamicEncyclopedias endpoint held
 * in the ServerSetting singleton and maps each one to an IslamicEncyclopediaData. SendRequest
 * passes an empty JSONObject. OnRequestComplete converts Output["islamic_encyclopedias"] through
 * processIslamicEncyclopedia and sends a GetIslamicEncyclopediasResult to
 * OnGetIslamicEncyclopediasRequestCompleted. OnRequestError runs the base handling, then sends
 * that delegate a result from errorAppCode, with the array left null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetIslamicEncyclopediasRequest : AppBaseRequest
	{
		public Action<GetIslamicEncyclopediasResult> OnGetIslamicEncyclopediasRequestCompleted;
		
		public GetIslamicEncyclopediasRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetIslamicEncyclopedias, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<IslamicEncyclopediaData> islamicEncyclopedias = new List<IslamicEncyclopediaData>();
			
			// A null value under islamic_encyclopedias throws at ar.Count. An empty array gives a
			// zero-length result array.
			var ar = (System.Collections.ArrayList) Output["islamic_encyclopedias"];
			
			for (int i = 0; i < ar.Count; i++) {
				islamicEncyclopedias.Add(processIslamicEncyclopedia((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetIslamicEncyclopediasRequestCompleted != null) {
				OnGetIslamicEncyclopediasRequestCompleted(new GetIslamicEncyclopediasResult(islamicEncyclopedias.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetIslamicEncyclopediasRequestCompleted != null) {
				OnGetIslamicEncyclopediasRequestCompleted(new GetIslamicEncyclopediasResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// content_type is the only optional key. When it is absent, Type becomes 0, so 0 also
		/// stands for a reply without the field. Every other int or bool key must be present or
		/// unboxing throws, and missing strings become null.
		/// </summary>
		private IslamicEncyclopediaData processIslamicEncyclopedia(System.Collections.Hashtable data)
		{
			IslamicEncyclopediaData result = new IslamicEncyclopediaData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(int) data["main_asset_bundle_version"],
				(bool) data["online"],
				(bool) data["bonus"],
				!data.ContainsKey("content_type") ? 0 : (int) data["content_type"]
			);
			
			return result;
		}
	}
	
	/// <summary>
	/// The success constructor stores the parsed entries. The error constructor hands the code to
	/// the base and leaves IslamicEncyclopedias null.
	/// </summary>
	public class GetIslamicEncyclopediasResult : Core.Base.BaseActionResult
	{
		private IslamicEncyclopediaData[] _islamicEncyclopedias;
		
		public GetIslamicEncyclopediasResult(IslamicEncyclopediaData[] islamicEncyclopedias)
		{
			_islamicEncyclopedias = islamicEncyclopedias;
		}
		
		public GetIslamicEncyclopediasResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public IslamicEncyclopediaData[] IslamicEncyclopedias {
			get {
				return _islamicEncyclopedias;
			}
		}
	}
	
	/// <summary>
	/// Read-only record. Type holds content_type or the 0 fallback, and ToString shows only Id,
	/// ClientId and Name.
	/// </summary>
	public class IslamicEncyclopediaData
	{
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		private bool _online;
		private bool _bonus;
		private int _type;
		
		public IslamicEncyclopediaData(string id, string clientId, string name, int mainAssetBundleVersion, bool online, bool bonus, int type)
		{
			_id = id;
			_clientId = clientId;
			_name = name;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_online = online;
			_bonus = bonus;
			_type = type;
		}
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		public bool Online { get { return _online; } }
		public bool Bonus { get { return _bonus; } }
		public int Type { get { return _type; } }
		
		public override string ToString()
		{
			return string.Format("[IslamicEncyclopediaData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}
	}
}
