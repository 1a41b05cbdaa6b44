/*
 * Fetches the character list from the garretraGetCharacters endpoint held in the ServerSetting
 * singleton and maps each entry to a CharacterData. SendRequest passes an empty JSONObject.
 * OnRequestComplete walks Output["characters"] through processCharacter and hands a
 * GetCharactersResult to OnGetCharactersRequestCompleted. OnRequestError sends that same delegate
 * a result holding errorAppCode, in which Characters is null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetCharactersRequest : AppBaseRequest
	{
		public Action<GetCharactersResult> OnGetCharactersRequestCompleted;
		
		public GetCharactersRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetCharacters, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<CharacterData> characters = new List<CharacterData>();
			
			// A null Output["characters"] makes ar.Count throw NullReferenceException. An empty
			// array gives a zero-length Characters array.
			var ar = (System.Collections.ArrayList) Output["characters"];
			
			for (int i = 0; i < ar.Count; i++) {
				characters.Add(processCharacter((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetCharactersRequestCompleted != null) {
				OnGetCharactersRequestCompleted(new GetCharactersResult(characters.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetCharactersRequestCompleted != null) {
				OnGetCharactersRequestCompleted(new GetCharactersResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// Every key is read without a fallback. A missing main_asset_bundle_version, online or
		/// found throws when unboxed, while a missing _id, client_id or name becomes null.
		/// </summary>
		private CharacterData processCharacter(System.Collections.Hashtable data)
		{
			CharacterData result = new CharacterData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(int) data["main_asset_bundle_version"],
				(bool) data["online"],
				(bool) data["found"]
			);
			
			return result;
		}
	}
	
	/// <summary>
	/// The array constructor stores the parsed characters. The error constructor passes the code to
	/// the base and leaves Characters null.
	/// </summary>
	public class GetCharactersResult : Core.Base.BaseActionResult
	{
		private CharacterData[] _characters;

		public GetCharactersResult(CharacterData[] characters)
		{
			_characters = characters;
		}
		
		public GetCharactersResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public CharacterData[] Characters {
			get {
				return _characters;
			}
		}
	}
	
	/// <summary>
	/// Read-only record of one character. Online and Found are copied directly from the reply's
	/// booleans, and ToString shows only Id, ClientId and Name.
	/// </summary>
	public class CharacterData
	{
		public CharacterData(string id, string clientId, string name, int mainAssetBundleVersion, bool online, bool found)
		{
			_id = id;
			_clientId = clientId;
			_name = name;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_online = online;
			_found = found;
		}
		
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		private bool _online;
		private bool _found;
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		public bool Online { get { return _online; } }
		public bool Found { get { return _found; } }
		
		public override string ToString()
		{
			return string.Format("[CharacterData : Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}
	}
}
