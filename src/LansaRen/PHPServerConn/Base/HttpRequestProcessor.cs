/*
 * Drives a WWW download from a temporary GameObject. CreateProcess attaches the component, and
 * Process starts a coroutine that polls isDone once per frame, raises RequestDone, then destroys
 * the GameObject. Subscribers must attach before the download finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using LansaRen.Core.Util;

namespace LansaRen.PHPServerConn.Base {
    public class HttpRequestProcessor : MonoBehaviour {
        private WWW _www;

        //Event to handle activity messages
        public EventHandler RequestDone;

        public static HttpRequestProcessor CreateProcess(WWW www) {
            GameObject newGO = new GameObject("HttpRequestInstance");
            HttpRequestProcessor component = newGO.AddComponent<HttpRequestProcessor>();

            component._www = www;

            return component;
        }

        public void Process() {
            RenvetraDebug.LogDebug("HttpRequestProcessor start process to " + _www.url);
            StartCoroutine(_Process());
        }

        IEnumerator _Process() {
            // Waits one frame before the first check.
            yield return null;

            while (!_www.isDone) {
                yield return null;
            }
            RenvetraDebug.LogDebug("HttpRequestProcessor done process");

            OnRequestDone(new EventArgs());

            //Suicide
            GameObject.Destroy(gameObject);
        }

        protected void OnRequestDone(EventArgs e) {
            if (RequestDone != null) {
                RequestDone(this, e);
            }
        }
    }
}
