using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace GARRETRA.AR
{
    /// <summary>
    /// Fetches one sound file (a URL or a file path) as an AudioClip. It is itself the coroutine that
    /// waits for the answer, and calls the handler set up for it: the download on success, the request on
    /// failure.
    /// </summary>
    public class ClipBrowser : IEnumerator
    {
        private IEnumerator _routine;
        private string _path;
        private UnityAction<DownloadHandlerAudioClip> _onLoaded;
        private UnityAction<UnityWebRequest> _onFailed;

        public static ClipBrowser GetWebRequest(string path, AudioType audioType)
        {
            ClipBrowser browser = new ClipBrowser();
            browser._path = path;
            browser._routine = browser.Fetch(UnityWebRequestMultimedia.GetAudioClip(path, audioType));
            return browser;
        }

        /// <summary>
        /// The handlers for the answer; they are called once it has come, so setting them up after the
        /// coroutine has started is in time.
        /// </summary>
        public void SetupHandler(string path, UnityAction<DownloadHandlerAudioClip> onLoaded, UnityAction<UnityWebRequest> onFailed)
        {
            _path = path;
            _onLoaded = onLoaded;
            _onFailed = onFailed;
        }

        private IEnumerator Fetch(UnityWebRequest request)
        {
            using (request)
            {
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log("Could not load clip " + _path);
                    if (_onFailed != null)
                        _onFailed(request);
                }
                else if (_onLoaded != null)
                {
                    _onLoaded((DownloadHandlerAudioClip)request.downloadHandler);
                }
            }
        }

        public object Current { get { return _routine.Current; } }

        public bool MoveNext() { return _routine.MoveNext(); }

        public void Reset() { _routine.Reset(); }
    }
}
