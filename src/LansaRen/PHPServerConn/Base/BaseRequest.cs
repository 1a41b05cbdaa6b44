/*
 * Runs one HTTP POST at a time per instance and turns its result into an error code and parsed
 * JSON. ProcessRequest stores the path and body, and DoRequest sends them through HttpRequest. On
 * completion the virtual OnRequestDone runs first and RequestDoneInternal second; the latter
 * dispatches to OnRequestComplete or OnRequestError and frees the instance for the next request.
 */
using System.Text;
using UnityEngine;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Setting;

namespace LansaRen.PHPServerConn.Base {
    public abstract class BaseRequest {
        protected static readonly Encoding encoding = Encoding.UTF8;        //UTF8 as default  
        public JSONObject jsonOutput;
        /// <summary>
        /// 0 means success. This class sets 1 for a connection error and 2 for a null JSON reply,
        /// and subclasses use higher values.
        /// </summary>
        public int errorType;
        /// <summary>
        /// Guards against overlapping requests on the same instance; only RequestDoneInternal
        /// clears it.
        /// </summary>
        private bool isRunning = false;
        private string requestPath;

        //Request data containing app/reg/auth data
        private JSONObject appRequestData;

        public HttpRequest Request = null;

        protected BaseRequest() { }

        /// <summary>
        /// Returns false without sending when a GET is requested or a request is still running.
        /// </summary>
        protected virtual bool ProcessRequest(string path, JSONObject inputData, bool isPostRequest = true) {
            if (isPostRequest) {
                if (!isRunning) {
                    RenvetraDebug.LogDebug(
                        "Processing request\n" +
                        "url: " + path + "\n" +
                        "input data: " + inputData.ToString()
                    );

                    requestPath = path;
                    appRequestData = inputData;
                    DoAll();
                    return true;
                }
            } else {
                RenvetraDebug.LogError("Get request not handled on BaseRequest");
            }

            return false;
        }

        protected virtual void OnRequestComplete() {
        }

        protected virtual void OnRequestError() {
            RenvetraDebug.LogWarning("Request error - " + errorType);
        }

        private void DoAll() {
            if (!isRunning) {
                isRunning = true;
                DoRequest();

            } else {
                RenvetraDebug.Log("There's still a running request. Canceling request");
            }
        }

        protected void DoRequest() {
            // Resets errorType so a previous failure does not carry into this request.
            errorType = 0;

            Request = new HttpRequest();
            // The handler is assigned with = before RequestDoneInternal is added, so the
            // overridable OnRequestDone chain sets errorType before the dispatch reads it.
            Request.OnRequestDone = new HttpRequest.RequestDone(this.OnRequestDone);
            Request.OnRequestDone += RequestDoneInternal;
            Request.DoHttpPostRequest(CreateUrl(), appRequestData);
        }

        protected virtual void OnRequestDone() {
            if (Request.IsError) {
                errorType = 1;
                RenvetraDebug.LogError("Connection error - " + Request.ErrorMessage);

            } else {
                //Set output to string
                string output = Request.Output;

                //Assign response
                RenvetraDebug.LogDebug("Response:" + output);
                jsonOutput = new JSONObject(output, -2, false, false);

                //Check Null response
                if (jsonOutput == null || jsonOutput.IsNull) {
                    errorType = 2;
                }
            }
        }

        private void RequestDoneInternal() {
            //Inform parent to finally process if request complete or error
            if (errorType == 0) {
                OnRequestComplete();
            } else {
                OnRequestError();
            }

            isRunning = false;
        }

        /// <summary>
        /// Concatenates without adding a separator, so serverUrl and the path must fit together as
        /// given.
        /// </summary>
        protected string CreateUrl() {
            ServerSetting settings = LansaRen.Core.Util.SingletonX<ServerSetting>.Instance;
            return settings.serverUrl + requestPath;
        }
    }
}
