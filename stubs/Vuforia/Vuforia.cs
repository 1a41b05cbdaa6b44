// Stand-in for Vuforia (the AR camera SDK of a device): no camera here. The host (a test) plays the device's part:
// it reports a target found or lost (TrackableBehaviour.ReportFound/ReportLost), a cloud result or error
// (CloudRecoBehaviour.ReportResult/ReportUpdateError) and the start or pause of the AR camera
// (VuforiaARController.ReportStarted/ReportPaused), which raise the events the code listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>The SDK's singletons; dropped when the engine is reset.</summary>
    internal static class VuforiaState
    {
        internal static VuforiaARController Controller;
        internal static CameraDevice Camera;
        internal static TrackerManager Trackers;
        private static bool _hooked;

        internal static T Get<T>(ref T field) where T : class, new()
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.Resetting += () => { Controller = null; Camera = null; Trackers = null; };
            }
            return field ?? (field = new T());
        }
    }

    public class VuforiaARController
    {
        private readonly List<Action> _started = new List<Action>();
        private readonly List<Action<bool>> _paused = new List<Action<bool>>();

        public static VuforiaARController Instance { get { return VuforiaState.Get(ref VuforiaState.Controller); } }

        public void RegisterVuforiaStartedCallback(Action callback) { _started.Add(callback); }

        public void RegisterOnPauseCallback(Action<bool> callback) { _paused.Add(callback); }

        /// <summary>Host API: the AR camera has started.</summary>
        public void ReportStarted() { foreach (Action a in _started.ToArray()) a(); }

        /// <summary>Host API: the app was paused (true) or resumed (false).</summary>
        public void ReportPaused(bool paused) { foreach (Action<bool> a in _paused.ToArray()) a(paused); }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get { return VuforiaState.Get(ref VuforiaState.Camera); } }

        /// <summary>Host view: whether the camera runs (Stop turns it off).</summary>
        public bool IsRunning { get; private set; } = true;

        public bool SetFocusMode(FocusMode mode) { return true; }

        public bool SetFlashTorchMode(bool on) { return true; }

        public bool Stop() { IsRunning = false; return true; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    /// <summary>A target the camera may see; its handlers hear each change of status.</summary>
    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();
        private Status _status = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler) { _handlers.Add(trackableEventHandler); }

        /// <summary>Host API: the camera sees the target.</summary>
        public void ReportFound() { ChangeStatus(Status.TRACKED); }

        /// <summary>Host API: the camera lost the target.</summary>
        public void ReportLost() { ChangeStatus(Status.NO_POSE); }

        private void ChangeStatus(Status status)
        {
            Status previous = _status;
            _status = status;
            foreach (ITrackableEventHandler h in _handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        /// <summary>The printed target's width and height (what the target database holds).</summary>
        [SerializeField]
        private Vector2 size = Vector2.one;

        public Vector2 GetSize() { return size; }
    }

    public abstract class Tracker { }

    public class ObjectTracker : Tracker
    {
        private readonly TargetFinder _finder = new TargetFinder();

        public TargetFinder TargetFinder { get { return _finder; } }
    }

    public class TrackerManager
    {
        private readonly ObjectTracker _objectTracker = new ObjectTracker();

        public static TrackerManager Instance { get { return VuforiaState.Get(ref VuforiaState.Trackers); } }

        public T GetTracker<T>() where T : Tracker { return _objectTracker as T; }
    }

    /// <summary>Cloud recognition: a search result becomes a tracked image target.</summary>
    public class TargetFinder
    {
        public enum InitState { INIT_SUCCESS, INIT_ERROR_NO_NETWORK_CONNECTION, INIT_ERROR_SERVICE_NOT_AVAILABLE }

        public enum UpdateState
        {
            UPDATE_ERROR_AUTHORIZATION_FAILED, UPDATE_ERROR_PROJECT_SUSPENDED, UPDATE_ERROR_NO_NETWORK_CONNECTION,
            UPDATE_ERROR_SERVICE_NOT_AVAILABLE, UPDATE_ERROR_BAD_FRAME_QUALITY, UPDATE_ERROR_TIMESTAMP_OUT_OF_RANGE
        }

        public class TargetSearchResult
        {
            public string TargetName;
            public string MetaData;
        }

        private readonly List<ImageTargetBehaviour> _tracked = new List<ImageTargetBehaviour>();

        /// <summary>Tracks the result on a copy of the template object, named after the target.</summary>
        public ImageTargetBehaviour EnableTracking(TargetSearchResult result, GameObject gameObject)
        {
            GameObject copy = UnityEngine.Object.Instantiate(gameObject);
            copy.name = result.TargetName;
            copy.SetActive(true);
            ImageTargetBehaviour target = copy.GetComponent<ImageTargetBehaviour>();
            _tracked.Add(target);
            return target;
        }

        public void ClearTrackables(bool destroyGameObjects = true)
        {
            if (destroyGameObjects)
                foreach (ImageTargetBehaviour t in _tracked)
                    if (t != null) UnityEngine.Object.Destroy(t.gameObject);
            _tracked.Clear();
        }
    }

    public interface ICloudRecoEventHandler
    {
        void OnInitialized();
        void OnInitError(TargetFinder.InitState initError);
        void OnUpdateError(TargetFinder.UpdateState updateError);
        void OnStateChanged(bool scanning);
        void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
    }

    /// <summary>Searches the cloud database while enabled; the handlers hear its state, results and errors.</summary>
    public class CloudRecoBehaviour : MonoBehaviour
    {
        private readonly List<ICloudRecoEventHandler> _handlers = new List<ICloudRecoEventHandler>();
        private bool _enabled = true;
        private bool _initialized;

        /// <summary>Turning it on or off starts or stops the search, which the handlers hear.</summary>
        public bool CloudRecoEnabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                foreach (ICloudRecoEventHandler h in _handlers.ToArray()) h.OnStateChanged(value);
            }
        }

        public void RegisterEventHandler(ICloudRecoEventHandler eventHandler)
        {
            _handlers.Add(eventHandler);
            if (_initialized) eventHandler.OnInitialized();
        }

        private void Start()
        {
            _initialized = true;
            foreach (ICloudRecoEventHandler h in _handlers.ToArray()) h.OnInitialized();
        }

        /// <summary>Host API: the cloud found a target (heard only while searching).</summary>
        public void ReportResult(string targetName, string metaData)
        {
            if (!_enabled) return;
            var result = new TargetFinder.TargetSearchResult { TargetName = targetName, MetaData = metaData };
            foreach (ICloudRecoEventHandler h in _handlers.ToArray()) h.OnNewSearchResult(result);
        }

        /// <summary>Host API: the search failed.</summary>
        public void ReportUpdateError(TargetFinder.UpdateState error)
        {
            foreach (ICloudRecoEventHandler h in _handlers.ToArray()) h.OnUpdateError(error);
        }
    }
}
