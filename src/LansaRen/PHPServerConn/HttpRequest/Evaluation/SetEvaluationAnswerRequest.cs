/*
 * Posts an arc evaluation's answers. SendRequest turns each AnswerData into a JSON object with
 * question_id and correct, collects these in an array under "answers", and adds child and arc ids.
 * The response body is not read. Success yields a plain BaseActionResult and failure one carrying
 * errorAppCode.
 */
using UnityEngine;
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.Evaluation
{
	public class SetEvaluationAnswerRequest : AuthBaseRequest {
		
		#region Callback
		
		/// <summary>
		/// Initialised to an empty delegate so that both handlers can call it without a null check.
		/// </summary>
		public Action<BaseActionResult> OnSetEvaluationAnswerActionCompleted = delegate(BaseActionResult result) {};
		
		#endregion
		
		public SetEvaluationAnswerRequest() {
			
		}
		
		#region request
		
		public bool SendRequest(string childId, string arcId, AnswerData[] answers) {
			JSONObject request = new JSONObject();
			// Sized from answers.Length, so a null array throws NullReferenceException here. An
			// empty array sends an empty answers list.
			JSONObject[] answerJsonList = new JSONObject[answers.Length];
			
			request.AddField("child_id", childId);
			request.AddField("arc_id", arcId);
			
			for (int i = 0; i < answers.Length; ++i) {
				JSONObject answerData = new JSONObject();
				answerData.AddField("question_id", answers[i].Question);
				answerData.AddField("correct", answers[i].Correct);
				
				answerJsonList[i] = answerData;
			}
			
			// The answer objects keep the order of the input array.
			request.AddField("answers", new JSONObject(answerJsonList));
			
			return ProcessRequest(ServerSetting.Instance.evaluationSetEvaluationAnswer, request, true);
		}
		
		protected override void OnRequestComplete() {
			// Nothing in Output is parsed. Success is signalled only by the error-free
			// BaseActionResult.
			OnSetEvaluationAnswerActionCompleted(new BaseActionResult());
		}
		
		protected override void OnRequestError() {
			base.OnRequestError();
			
			OnSetEvaluationAnswerActionCompleted(new BaseActionResult(errorAppCode));
		}
		
		#endregion
		
	}
}
