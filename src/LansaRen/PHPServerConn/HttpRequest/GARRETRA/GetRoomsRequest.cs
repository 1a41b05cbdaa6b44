/*
 * Fetches room records for a list of room ids and hands them to a listener as RoomData objects.
 * SendRequest packs the ids into a JSON array under room_ids and posts it. The base request then
 * calls OnRequestComplete, which maps each reply entry through processRoom, or OnRequestError,
 * which reports errorAppCode. RoomData is a getter-only holder whose values are fixed by its
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;

using DebugHelper = LansaRen.Core.Helper.DebugHelper;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA {
	public class GetRoomsRequest : AppBaseRequest {

		public Action<GetRoomsResult> OnGetRoomsRequestCompleted;

		public GetRoomsRequest(){}

		/// <summary>
		/// Returns nothing, so the bool from ProcessRequest is not passed on. A null array throws
		/// at Length, while an empty one sends an empty room_ids array.
		/// </summary>
		public void SendRequest(string[] roomsId){
			JSONObject roomIds = new JSONObject (JSONObject.Type.ARRAY);
			for (int i = 0; i < roomsId.Length; i++) {
				roomIds.Add (roomsId [i]);
			}

			JSONObject data = new JSONObject ();
			data.AddField ("room_ids", roomIds);

			ProcessRequest (SingletonX<ServerSetting>.Instance.garretraGetRooms, data);
		}

		protected override void OnRequestComplete ()
		{
			// Rooms keep the reply's order; for example, three reply entries become a
			// three-element array in the same sequence.
			List<RoomData> roomList = new List<RoomData> ();

			ArrayList rooms = (ArrayList)this.Output["rooms"];
			for (int i = 0; i < rooms.Count; i++) {
				roomList.Add (this.processRoom ((Hashtable)rooms[i]));
			}

			if (OnGetRoomsRequestCompleted != null) {
				OnGetRoomsRequestCompleted (new GetRoomsResult (roomList.ToArray ()));
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if (OnGetRoomsRequestCompleted != null) {
				OnGetRoomsRequestCompleted(new GetRoomsResult(errorAppCode));
			}
		}

		/// <summary>
		/// main_asset_bundle_version and online are unboxed directly, so they must arrive as a
		/// boxed int and a boxed bool. Another numeric type or a missing key throws, while missing
		/// string keys just give null.
		/// </summary>
		private RoomData processRoom(Hashtable data){
			RoomData room = new RoomData ((string)data ["_id"], (string)data ["client_id"],
				(int)data ["main_asset_bundle_version"], (bool)data ["online"]);
			return room;

		}
	}

	public class GetRoomsResult: Core.Base.BaseActionResult {

		/// <summary>
		/// Null when the result is built by the error constructor.
		/// </summary>
		private RoomData[] _rooms;

		public GetRoomsResult (RoomData[] room) {
			this._rooms = room;
		}

		public GetRoomsResult(int errorCode): base(errorCode){}

		public RoomData[] Rooms {
			get {
				return _rooms;
			}
		}
	}

	public class RoomData {
		private string _id;
		private string _clientId;
		private int _mainAssetBundleVersion;
		private bool _online;

		public RoomData (string id, string clientId, int mainAssetBundleVersion, bool online) {
			_id = id;
            _clientId = clientId;
            _mainAssetBundleVersion = mainAssetBundleVersion;
			_online = online;
		}

		public string Id{
			get {
				return _id;
			}
		}

		public string ClientId {
			get {
				return _clientId;
			}
		}

		public int MainAssetBundleVersion {
			get {
				return _mainAssetBundleVersion;
			}
		}

		public bool Online {
			get {
				return _online;
			}
		}


		/// <summary>
		/// Only Id and ClientId appear in the text; the bundle version and online flag are left
		/// out.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[RoomData : Id={0}, ClientId={1}]", Id, ClientId);
		}

	}
}
