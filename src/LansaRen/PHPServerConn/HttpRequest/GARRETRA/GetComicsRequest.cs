/*
 * Fetches the comic list from the garretraGetComics endpoint in the ServerSetting singleton and
 * maps it into ComicData objects, each carrying its QuizData questions. SendRequest passes an
 * empty JSONObject. OnRequestComplete converts every entry of Output["comics"] through
 * processComic and sends a GetComicsResult to OnGetComicsRequestCompleted. OnRequestError runs the
 * base handling first, then sends the same delegate a result built from errorAppCode, in which
 * Comics is null.
 */
using System;
using System.Collections.Generic;
using LansaRen.PHPServerConn.Base;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
	public class GetComicsRequest : AppBaseRequest
	{
		public Action<GetComicsResult> OnGetComicsRequestCompleted;
		
		public GetComicsRequest()
		{
			
		}
		
		public void SendRequest()
		{
			var data = new JSONObject();
			
			ProcessRequest(SingletonX<ServerSetting>.Instance.garretraGetComics, data, true);
		}
		
		protected override void OnRequestComplete()
		{
			List<ComicData> comics = new List<ComicData>();
			
			// A null Output["comics"] throws in the loop. An empty array yields an empty Comics
			// array, not null.
			var ar = (System.Collections.ArrayList) Output["comics"];
			
			for (int i = 0; i < ar.Count; i++) {
				comics.Add(processComic((System.Collections.Hashtable) ar[i]));
			}
			
			if (OnGetComicsRequestCompleted != null) {
				OnGetComicsRequestCompleted(new GetComicsResult(comics.ToArray()));
			}
		}
		
		protected override void OnRequestError()
		{
			base.OnRequestError();
			
			if (OnGetComicsRequestCompleted != null) {
				OnGetComicsRequestCompleted(new GetComicsResult(errorAppCode));
			}
		}
		
		/// <summary>
		/// quiz_questions has no fallback here: a missing key leaves ar null, and ar.Count throws.
		/// The array is sized up front from ar.Count and filled by index, so a Count of 3 gives
		/// QuizQuestions of length 3 in reply order.
		/// </summary>
		private ComicData processComic(System.Collections.Hashtable data)
		{
			var ar = (System.Collections.ArrayList) data["quiz_questions"];

			QuizData[] quizQuestions = new QuizData[ar.Count];
			for (int i = 0; i < ar.Count; i++) {
				var quizQuestion = (System.Collections.Hashtable) ar[i];

				// Every quiz field is read without a fallback. A missing icon_url gives null, a
				// missing answer throws when unboxed, and a non-string entry in answers makes
				// ToArray throw InvalidCastException.
				QuizData qData = new QuizData(
					(string) quizQuestion["client_id"],
					(string) quizQuestion["question"],
					(string[]) ((System.Collections.ArrayList) quizQuestion["answers"]).ToArray(typeof(string)),
					(int) quizQuestion["answer"],
					(string) quizQuestion["icon_url"]
				);

				quizQuestions[i] = qData;
			}

			// The four bundle versions are read in the order main, scene, ui, configuration,
			// matching the constructor. All four, plus online and bonus, must be present or
			// unboxing throws.
			ComicData result = new ComicData(
				(string) data["_id"],
				(string) data["client_id"],
				(string) data["name"],
				(int) data["main_asset_bundle_version"],
				(int) data["scene_asset_bundle_version"],
				(int) data["ui_asset_bundle_version"],
				(int) data["configuration_asset_bundle_version"],
				(bool) data["online"],
				(bool) data["bonus"],
				quizQuestions
			);
			
			return result;
		}
	}
	
	/// <summary>
	/// The success constructor stores the array. The error constructor passes the code to the base
	/// and leaves Comics null.
	/// </summary>
	public class GetComicsResult : Core.Base.BaseActionResult
	{
		private ComicData[] _comics;

		public GetComicsResult(ComicData[] comics)
		{
			_comics = comics;
		}
		
		public GetComicsResult( int errorCode ) : base(errorCode)
		{
			
		}
		
		public ComicData[] Comics {
			get {
				return _comics;
			}
		}
	}
	
	/// <summary>
	/// Read-only comic record. QuizQuestions returns the stored array itself, so changes to its
	/// elements are shared with every holder.
	/// </summary>
	public class ComicData
	{
		public ComicData(string id, string clientId, string name, int mainAssetBundleVersion, int sceneAssetBundleVersion, int UIAssetBundleVersion, int configurationAssetBundleVersion, bool online, bool bonus, QuizData[] quizQuestions)
		{
			_id = id;
			_clientId = clientId;
			_name = name;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_sceneAssetBundleVersion = sceneAssetBundleVersion;
			_UIAssetBundleVersion = UIAssetBundleVersion;
			_configurationAssetBundleVersion = configurationAssetBundleVersion;
			_online = online;
			_bonus = bonus;
			_quizQuestions = quizQuestions;
		}
		
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		private int _sceneAssetBundleVersion;
		private int _UIAssetBundleVersion;
		private int _configurationAssetBundleVersion;
		private bool _online;
		private bool _bonus;
		private QuizData[] _quizQuestions;
		
		public string Id { get { return _id; } }
		public string ClientId { get { return _clientId; } }
		public string Name { get { return _name; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
		public int SceneAssetBundleVersion { get { return _sceneAssetBundleVersion; } }
		public int UIAssetBundleVersion { get { return _UIAssetBundleVersion; } }
		public int ConfigurationAssetBundleVersion { get { return _configurationAssetBundleVersion; } }
		public bool Online { get { return _online; } }
		public bool Bonus { get { return _bonus; } }
		public QuizData[] QuizQuestions { get { return _quizQuestions; } }
		
		public override string ToString()
		{
			return string.Format("[ComicData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}
	}

	/// <summary>
	/// One quiz question. Answer is the raw int from the reply, not checked against Answers.Length,
	/// and IconUrl is kept as plain text.
	/// </summary>
	public class QuizData
	{
		private string _clientId;
		private string _question;
		private string[] _answers;
		private int _answer;
		private string _iconUrl;
		
		public QuizData(string clientId, string question, string[] answers, int answer, string iconUrl)
		{
			_clientId = clientId;
			_question = question;
			_answers = answers;
			_answer = answer;
			_iconUrl = iconUrl;
		}
		
		public string ClientId { get { return _clientId; } }
		public string Question { get { return _question; } }
		public string[] Answers { get { return _answers; } }
		public int Answer { get { return _answer; } }
		public string IconUrl { get { return _iconUrl; } }
	}
}
