/*
 * Fetches the list of arcs from the garretraGetArcs endpoint held in the ServerSetting singleton.
 * It turns the decoded reply into ArcData objects, each holding its EpisodeData and EvaluationData
 * children. SendRequest starts the call with an empty JSONObject. The OnRequestComplete override
 * then converts every Hashtable in Output["arcs"] through processArc and hands a GetArcsResult to
 * OnGetArcsRequestCompleted. On error the same delegate receives a GetArcsResult built from
 * errorAppCode, so subscribers get both outcomes through one callback, and Arcs is null in the
 * error case.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetArcsRequest : AppBaseRequest
	{
		/// <summary>
		/// One callback serves both success and failure. Because it is a plain delegate field,
		/// assigning with = replaces any earlier handler, and while it is null the results are
		/// dropped.
		/// </summary>
		public Action<GetArcsResult> OnGetArcsRequestCompleted;
		
		public GetArcsRequest()
		{
			
		}
		
		public void SendRequest()
		{
			// The request takes no parameters, so an empty JSON object is passed as the payload.
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetArcs, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<ArcData> arcs = new List<ArcData>();
			
			// If Output["arcs"] is null, ar.Count throws NullReferenceException. An empty array
			// gives a zero-length Arcs array rather than null.
			var ar = (System.Collections.ArrayList) Output["arcs"];
			
			for (int i = 0; i < ar.Count; i++) {
				arcs.Add(processArc((System.Collections.Hashtable) ar[i]));
			}
			
			// Every arc is parsed before this check, so a malformed reply throws before any
			// handler is reached.
			if (OnGetArcsRequestCompleted != null) {
				OnGetArcsRequestCompleted(new GetArcsResult(arcs.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			// Base error handling runs first, so any state it updates is in place before
			// errorAppCode is read for the result.
			base.OnRequestError();
			
			if (OnGetArcsRequestCompleted != null) {
				OnGetArcsRequestCompleted(new GetArcsResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// Converts one arc Hashtable into ArcData. A missing Hashtable key reads as null, so a
		/// missing string key gives null, while a missing or mistyped int or bool key throws when
		/// unboxed. String arrays go through ArrayList.ToArray(typeof(string)), which throws
		/// InvalidCastException if any element is not a string.
		/// </summary>
		private ArcData processArc(System.Collections.Hashtable data)
		{
			var episodes = new List<EpisodeData>();
			
			var ar = (System.Collections.ArrayList) data["episodes"];
			
			for (int i = 0; i < ar.Count; i++) {
				var episode = (System.Collections.Hashtable) ar[i];
				
				// Optional episode keys fall back in two ways. trivium, kartu_kebaikan and comic
				// become string.Empty, while islamic_encyclopedias and found_characters become
				// null, so callers must null-check those two arrays. characters, mini_games and
				// rooms are required arrays.
				EpisodeData eData = new EpisodeData(
					(string) episode["client_id"],
					(string) episode["name"],
					(int) episode["scene_count"],
					(string[]) ((System.Collections.ArrayList) episode["characters"]).ToArray(typeof(string)),
					(string[]) ((System.Collections.ArrayList) episode["mini_games"]).ToArray(typeof(string)),
					!episode.ContainsKey("trivium") ? string.Empty : (string) episode["trivium"],
					(int) episode["additional_trophy_type"],
					(int) episode["main_asset_bundle_version"],
					(int) episode["scene_asset_bundle_version"],
					(string[]) ((System.Collections.ArrayList) episode["rooms"]).ToArray(typeof(string)),
					(bool) episode["online"],
					!episode.ContainsKey("islamic_encyclopedias") ? null : (string[]) ((System.Collections.ArrayList) episode["islamic_encyclopedias"]).ToArray(typeof(string)),
					!episode.ContainsKey("kartu_kebaikan") ? string.Empty : (string) episode["kartu_kebaikan"],
					!episode.ContainsKey("found_characters") ? null : (string[]) ((System.Collections.ArrayList) episode["found_characters"]).ToArray(typeof(string)),
					!episode.ContainsKey("comic") ? string.Empty : (string) episode["comic"]
				);
				
				episodes.Add(eData);
			}

			// Evaluation questions are optional per arc. Without the key, or with an empty array,
			// EvaluationQuestions is a zero-length array and not null. For example, an arc with
			// two episodes and no evaluation_questions key yields Episodes.Length 2 and
			// EvaluationQuestions.Length 0.
			var evaluationQs = new List<EvaluationData>();
			if (data.ContainsKey("evaluation_questions")) {
				var ar2 = (System.Collections.ArrayList) data["evaluation_questions"];
			
				if (ar2.Count > 0) {
					for (int i = 0; i < ar2.Count; i++) {
						var question = (System.Collections.Hashtable) ar2[i];
					
						evaluationQs.Add(new EvaluationData(
							(string) question["client_id"],
							(string) question["question"],
							(string[]) ((System.Collections.ArrayList) question["answers"]).ToArray(typeof(string)),
							(int) question["answer"]
							)
						);
					}
				}
			}

			// The arc is built only after all its children parse, so a failure in any episode or
			// question aborts this arc and, through OnRequestComplete, the whole reply.
			ArcData result = new ArcData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(string) data["kode"],
				episodes.ToArray(),
				(int) data["ui_asset_bundle_version"],
				evaluationQs.ToArray()
			);

			return result;
		}
	}
	
	/// <summary>
	/// Carries either the parsed arcs or an error code. The array constructor uses the base's
	/// parameterless constructor, and the error constructor leaves Arcs null.
	/// </summary>
	public class GetArcsResult : Core.Base.BaseActionResult
	{
		private ArcData[] _arcs;

		public GetArcsResult(ArcData[] arcs)
		{
			_arcs = arcs;
		}
		
		public GetArcsResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public ArcData[] Arcs {
			get {
				return _arcs;
			}
		}
	}
	
	/// <summary>
	/// Read-only record of one arc with fields set once in the constructor. Episodes and
	/// EvaluationQuestions return the stored arrays themselves, so changes to their elements are
	/// shared with every holder.
	/// </summary>
	public class ArcData
	{
		private string _id;
		private string _clientId;
		private string _name;
		private string _kode;
		private EpisodeData[] _episodes;
		private int _UIAssetBundleVersion;
		private EvaluationData[] _evaluationQuestions;
		
		public ArcData(string id, string clientId, string name, string kode, EpisodeData[] episodes, int UIAssetBundleVersion, EvaluationData[] evaluationQuestions)
		{
			_id = id;
			_clientId = clientId;
			_name = name;
			_kode = kode;
			_episodes = episodes;
			_UIAssetBundleVersion = UIAssetBundleVersion;
			_evaluationQuestions = evaluationQuestions;
		}
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public string Kode { get { return _kode; } }
		public EpisodeData[] Episodes { get { return _episodes; } }
		public int UIAssetBundleVersion { get { return _UIAssetBundleVersion; } }
		public EvaluationData[] EvaluationQuestions { get { return _evaluationQuestions; } }
		
		/// <summary>
		/// Only Id, ClientId and Name appear; kode, episodes, bundle version and questions are left
		/// out.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[ArcData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}
	}
	
	/// <summary>
	/// Holds one episode as parsed by processArc. The fifteen constructor parameters must stay in
	/// the same order as that call, because several neighbouring parameters share a type and a swap
	/// would still compile.
	/// </summary>
	public class EpisodeData
	{
		private string _clientId;
		private string _name;
		private int _sceneCount;
		private string[] _characters;
		private string[] _miniGames;
		private string _trivium;
		private int _additionalTrophyType;
		private int _mainAssetBundleVersion;
		private int _sceneAssetBundleVersion;
		private string[] _rooms;
		private bool _online;
		private string[] _islamicEncyclopedias;
		private string _kartuKebaikan;
		private string[] _foundCharacters;
		private string _comic;
		
		public EpisodeData(string clientId, string name, int sceneCount, string[] characters, string[] miniGames,
			string trivium, int additionalTrophyType, int mainAssetBundleVersion, int sceneAssetBundleVersion,
			string[] rooms, bool online, string[] islamicEncyclopedias, string kartuKebaikan,
			string[] foundCharacters, string comic)
		{
			_clientId = clientId;
			_name = name;
			_sceneCount = sceneCount;
			_characters = characters;
			_miniGames = miniGames;
			_trivium = trivium;
			_additionalTrophyType = additionalTrophyType;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_sceneAssetBundleVersion = sceneAssetBundleVersion;
			_rooms = rooms;
			_online = online;
			_islamicEncyclopedias = islamicEncyclopedias;
			_kartuKebaikan = kartuKebaikan;
			_foundCharacters = foundCharacters;
			_comic = comic;
		}
		
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public int SceneCount { get { return _sceneCount; } }
		public string[] Characters { get { return _characters; } }
		public string[] MiniGames { get { return _miniGames; } }
		public string Trivium { get { return _trivium; } }
		public int AdditionalTrophyType { get { return _additionalTrophyType; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		public int SceneAssetBundleVersion { get { return _sceneAssetBundleVersion; } }
		public string[] Rooms { get { return _rooms; } }
		public bool Online { get { return _online; } }
		/// <summary>
		/// Null when the reply had no islamic_encyclopedias key; FoundCharacters behaves the same
		/// way for found_characters.
		/// </summary>
		public string[] IslamicEncyclopedias { get { return _islamicEncyclopedias; } }
		public string KartuKebaikan { get { return _kartuKebaikan; } }
		public string[] FoundCharacters { get { return _foundCharacters; } }
		public string Comic { get { return _comic; } }
	}

	/// <summary>
	/// One evaluation question. Answers holds the choices, and Answer is the int from the reply
	/// taken as-is, with no check against Answers.Length.
	/// </summary>
	public class EvaluationData
	{
		private string _clientId;
		private string _question;
		private string[] _answers;
		private int _answer;
		
		public EvaluationData(string clientId, string question, string[] answers, int answer)
		{
			_clientId = clientId;
			_question = question;
			_answers = answers;
			_answer = answer;
		}
		
		public string ClientId { get { return _clientId; } }
		public string Question { get { return _question; } }
		public string[] Answers { get { return _answers; } }
		public int Answer { get { return _answer; } }
	}
}
