/*
 * Posts the answers of a quiz attached to a comic. The body holds child_id, comic_id and an
 * "answers" array with one {question_id, correct} object per AnswerData in input order. Only
 * success or an error code is reported back, through one callback.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Evaluation
{
	public class SetQuizAnswerRequest : AuthBaseRequest {
		
		#region Callback
		
		public Action<BaseActionResult> OnSetQuizAnswerActionCompleted = delegate(BaseActionResult result) {};
		
		#endregion
		
		public SetQuizAnswerRequest() {
			
		}
		
		#region request
		
		/// <summary>
		/// Throws on a null answers array. Zero answers still sends the request with an empty list.
		/// </summary>
		public bool SendRequest(string childId, string comicId, AnswerData[] answers) {
			JSONObject request = new JSONObject();
			JSONObject[] answerJsonList = new JSONObject[answers.Length];
			
			request.AddField("child_id", childId);
			request.AddField("comic_id", comicId);
			
			for (int i = 0; i < answers.Length; ++i) {
				JSONObject answerData = new JSONObject();
				answerData.AddField("question_id", answers[i].Question);
				answerData.AddField("correct", answers[i].Correct);
				
				answerJsonList[i] = answerData;
			}
			
			request.AddField("answers", new JSONObject(answerJsonList));
			
			return ProcessRequest(ServerSetting.Instance.evaluationSetQuizAnswer, request, true);
		}
		
		protected override void OnRequestComplete() {
			// The response content is ignored, and a default BaseActionResult means success.
			OnSetQuizAnswerActionCompleted(new BaseActionResult());
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			OnSetQuizAnswerActionCompleted(new BaseActionResult(errorAppCode));
		}
		
		#endregion
		
	}
}
