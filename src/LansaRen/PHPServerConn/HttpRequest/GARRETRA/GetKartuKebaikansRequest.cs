/*
 * Fetches the kartu kebaikan list from the garretraGetKartuKebaikans endpoint held in the
 * ServerSetting singleton and maps each entry to a KartuKebaikanData. SendRequest passes an empty
 * JSONObject. OnRequestComplete converts Output["kartu_kebaikans"] through processKartuKebaikan
 * and sends a GetKartuKebaikansResult to OnGetKartuKebaikansRequestCompleted. OnRequestError sends
 * that delegate a result holding errorAppCode, with KartuKebaikans null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetKartuKebaikansRequest : AppBaseRequest
	{
		public Action<GetKartuKebaikansResult> OnGetKartuKebaikansRequestCompleted;
		
		public GetKartuKebaikansRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetKartuKebaikans, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<KartuKebaikanData> kartus = new List<KartuKebaikanData>();
			
			// A null value under kartu_kebaikans throws at ar.Count. An empty array yields a
			// zero-length KartuKebaikans array.
			var ar = (System.Collections.ArrayList) Output["kartu_kebaikans"];
			
			for (int i = 0; i < ar.Count; i++) {
				kartus.Add(processKartuKebaikan((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetKartuKebaikansRequestCompleted != null) {
				OnGetKartuKebaikansRequestCompleted(new GetKartuKebaikansResult(kartus.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetKartuKebaikansRequestCompleted != null) {
				OnGetKartuKebaikansRequestCompleted(new GetKartuKebaikansResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// No key has a fallback. A missing main_asset_bundle_version or online throws when
		/// unboxed, and a missing _id, client_id or name becomes null.
		/// </summary>
		private KartuKebaikanData processKartuKebaikan(System.Collections.Hashtable data)
		{
			KartuKebaikanData result = new KartuKebaikanData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(int) data["main_asset_bundle_version"],
				(bool) data["online"]
			);
			
			return result;
		}
	}
	
	/// <summary>
	/// The array constructor stores the parsed entries. The error constructor passes the code to
	/// the base and leaves KartuKebaikans null.
	/// </summary>
	public class GetKartuKebaikansResult : Core.Base.BaseActionResult
	{
		private KartuKebaikanData[] _kartuKebaikans;

		public GetKartuKebaikansResult(KartuKebaikanData[] kartuKebaikans)
		{
			_kartuKebaikans = kartuKebaikans;
		}
		
		public GetKartuKebaikansResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public KartuKebaikanData[] KartuKebaikans {
			get {
				return _kartuKebaikans;
			}
		}
	}
	
	/// <summary>
	/// Read-only record set once in the constructor; ToString shows only Id, ClientId and Name.
	/// </summary>
	public class KartuKebaikanData
	{
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		private bool _online;
		
		public KartuKebaikanData(string id, string clientId, string name, int mainAssetBundleVersion, bool online)
		{
			_id = id;
			_clientId = clientId;
			_name = name;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_online = online;
		}
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		public bool Online { get { return _online; } }
		
		public override string ToString()
		{
			return string.Format("[KartuKebaikanData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}
	}
}
