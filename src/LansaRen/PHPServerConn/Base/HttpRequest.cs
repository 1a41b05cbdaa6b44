using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LansaRen.PHPServerConn.Base {
    /// <summary>
    /// One HTTP call through the engine's WWW, watched by an HttpRequestProcessor until the answer
    /// has come; OnRequestDone is raised then, with IsError, ErrorMessage and Output filled in.
    /// </summary>
    public class HttpRequest {
        public delegate void RequestDone();

        public RequestDone OnRequestDone;

        private WWW _www;
        private bool _isError;
        private string _errorMessage = string.Empty;
        private string _output = string.Empty;

        public bool IsError {
            get { return _isError; }
        }

        public string ErrorMessage {
            get { return _errorMessage; }
        }

        public string Output {
            get { return _output; }
        }

        /// <summary>
        /// Posts the printed JSON as the request body.
        /// </summary>
        public void DoHttpPostRequest(string url, JSONObject data) {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            Process(new WWW(url, Encoding.UTF8.GetBytes(data.ToString()), headers));
        }

        /// <summary>
        /// The fields of data, if any, go into the query string.
        /// </summary>
        public void DoHttpGetRequest(string url, JSONObject data) {
            if (data != null && data.keys != null) {
                StringBuilder query = new StringBuilder();
                for (int i = 0; i < data.keys.Count; i++) {
                    query.Append(i == 0 ? "?" : "&");
                    string value = data.list[i].type == JSONObject.Type.STRING ? data.list[i].str : data.list[i].ToString();
                    query.Append(Uri.EscapeDataString(data.keys[i])).Append('=').Append(Uri.EscapeDataString(value));
                }
                url += query.ToString();
            }

            Process(new WWW(url));
        }

        private void Process(WWW www) {
            _www = www;
            _isError = false;
            _errorMessage = string.Empty;
            _output = string.Empty;

            HttpRequestProcessor processor = HttpRequestProcessor.CreateProcess(www);
            processor.RequestDone += OnProcessDone;
            processor.Process();
        }

        private void OnProcessDone(object sender, EventArgs e) {
            _isError = !string.IsNullOrEmpty(_www.error);
            if (_isError) {
                _errorMessage = _www.error;
            } else {
                _output = _www.text;
            }

            if (OnRequestDone != null) {
                OnRequestDone();
            }
        }
    }
}
