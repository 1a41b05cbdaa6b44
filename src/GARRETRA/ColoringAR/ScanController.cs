/*
 * Captures a colored drawing from the AR view and wraps it onto a 3D model. Trackable handlers
 * call SetActiveObject and ReleaseObject. While the state is READY and a target is active, each
 * frame UpdateState projects the image target's four corners to screen space through secondCamera
 * and then calls HandleCaptureClick. That call freezes the corners and asks the Capturer to save
 * an image. The Capturer calls back OnTexture2DCreated, which rectifies the captured quad, stores
 * it in GameData, textures the target's model and shows it. _isProcessingTexture is set at capture
 * and cleared only by ReleaseObject, so there is one capture per tracking session; swipes from
 * SlideInputHandler rotate the model's pivots.
 */
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.ColoringAR
{
    /*
    Controller for the scan process
 */
    public class ScanController : MonoBehaviour
    {

        public enum TestState
        {
            READY,
            CAPTURED
        }

        public Camera arCamera;
        public Camera secondCamera;

        [SerializeField]
        private Camera _objectCamera;
        [SerializeField]
        private RawImage _capturedImageHolder;

        [SerializeField]
        private SlideInputHandler _slideInputHandler;
        [SerializeField]
        private float _speed;
        [SerializeField]
        private AudioDetail _onObjectApperSFX;

        private float detectPeriod = 0.1f;
        private Capturer _capturer;
        private TargetData _activeTargetData;
        private float elapsed = .0f;
        /// <summary>
        /// Live corner screen positions, rewritten every READY frame. Indices 0 and 1 are the
        /// target's +z edge (left, right) and 2 and 3 its −z edge (right, left), which matches the
        /// top-left, top-right, bottom-right, bottom-left order QuadToRect expects.
        /// </summary>
        private Vector3[] _screenPositions;
        private int interval = 120;
        private bool dragRotate = false;
        private Vector3 startTouchedPos; //started point
        private Vector3 lastTouchedPos; //last point
        private TestState curState;
        private Texture2D capturedTexture;
        private static Texture2D rectTexture;
        /// <summary>
        /// Set when a capture is requested and cleared only in ReleaseObject; while set,
        /// HandleCaptureClick does nothing.
        /// </summary>
        private bool _isProcessingTexture;

        /// <summary>
        /// Cached so the field of view is copied to the other cameras only when the AR camera's
        /// value changes.
        /// </summary>
        private float _lastARCameraFieldOfView;

        /// <summary>
        /// Snapshot of _screenPositions taken at capture time, so the later OnTexture2DCreated
        /// callback warps with the corners that match the captured frame even though the live array
        /// keeps updating.
        /// </summary>
        private Vector3[] _processedScreenPositions;

        public TargetData ActiveTargetData
        {
            get { return _activeTargetData; }
        }

        public Vector3[] ScreenPositions
        {
            get
            {
                return _screenPositions;
            }
        }

        public TestState CurState
        {
            get
            {
                return curState;
            }
        }

        public static Texture2D RectTexture
        {
            get
            {
                return rectTexture;
            }
        }

        private void Awake()
        {
            // Arrays are allocated here so they exist before any Update or callback touches them.
            _screenPositions = new Vector3[4];
            _processedScreenPositions = new Vector3[_screenPositions.Length];
            _slideInputHandler.OnRotate = OnRotate;
            // The Capturer must sit on secondCamera's GameObject; otherwise GetComponent returns
            // null and the next line throws.
            _capturer = secondCamera.GetComponent<Capturer>();
            _capturer.OnTexture2DCreated = OnTexture2DCreated;
        }

        void Start()
        {
            // Start runs after every Awake, so the AR camera's initial field of view is read once
            // its setup is done.
            _lastARCameraFieldOfView = arCamera.fieldOfView;
            curState = TestState.READY;

            // Entering READY clears any active target and resets the timer.
            OnEnterState(curState);
        }

        void Update()
        {
            SyncFieldOfView();
            UpdateState();
        }

        public void SetActiveObject(TargetData targetData)
        {
            _activeTargetData = targetData;
        }

        /// <summary>
        /// The release happens only if the given target is the current one, so a lost event from
        /// another target cannot clear it. Clearing _isProcessingTexture allows a fresh capture
        /// when the target is found again.
        /// </summary>
        public void ReleaseObject(TargetData targetData)
        {
            if (_activeTargetData == targetData)
            {
                print("release");
                _activeTargetData = null;
                _isProcessingTexture = false;
            }
        }

        public void OnTexture2DCreated(Texture2D texture)
        {
            // Null textures from the Capturer are ignored, so the active target's model stays as
            // it was.
            if (texture != null)
            {
                // The previous capture is destroyed before being replaced, so repeated captures
                // don't accumulate textures.
                Destroy(capturedTexture);
                capturedTexture = texture;
                List<Vector2> surroundingPoints = new List<Vector2>();
                surroundingPoints.Add(new Vector2(_processedScreenPositions[0].x, _processedScreenPositions[0].y));
                surroundingPoints.Add(new Vector2(_processedScreenPositions[1].x, _processedScreenPositions[1].y));
                surroundingPoints.Add(new Vector2(_processedScreenPositions[2].x, _processedScreenPositions[2].y));
                surroundingPoints.Add(new Vector2(_processedScreenPositions[3].x, _processedScreenPositions[3].y));

                //transform the captured texture to be rectangular
                Singleton<GameData>.Instance.ColoringARTexture = GetComponent<QuadrilateralTransformation>().QuadToRect(capturedTexture, surroundingPoints);
                // Reset must run before the material loop because it builds
                // TrackableObject.Materials, which stays null until Reset is called; it also
                // zeroes the pivot rotations.
                _activeTargetData.TrackableObject.Reset();
                _capturedImageHolder.texture = Singleton<GameData>.Instance.ColoringARTexture;
                foreach (var material in _activeTargetData.TrackableObject.Materials)
                {
                    material.SetTexture("_MainTex", Singleton<GameData>.Instance.ColoringARTexture);
                }

                Singleton<AudioManager>.Instance.PlaySFX(_onObjectApperSFX, false);
                // The model is shown only after its materials carry the new texture.
                _activeTargetData.TrackableObject.gameObject.SetActive(true);
            }
        }

        public void SetReady()
        {
            ChangeState(TestState.READY);
        }

        /// <summary>
        /// Called from UpdateState on every READY frame with an active target, not only from a
        /// button; the guard limits it to one capture request.
        /// </summary>
        public void HandleCaptureClick()
        {
            if (_activeTargetData != null && !_isProcessingTexture)
            {
                _isProcessingTexture = true;
                for (int ii = 0; ii < _screenPositions.Length; ii++)
                {
                    _processedScreenPositions[ii] = _screenPositions[ii];
                }

                _capturer.SaveImage();
            }
        }

        private void SyncFieldOfView()
        {
            // Keeping the object and second cameras at the AR camera's field of view makes
            // WorldToScreenPoint corners line up with what the AR camera shows.
            if (arCamera.fieldOfView != _lastARCameraFieldOfView)
            {
                _objectCamera.fieldOfView = secondCamera.fieldOfView = arCamera.fieldOfView;
                _lastARCameraFieldOfView = arCamera.fieldOfView;
            }
        }

        /// <summary>
        /// Only the dominant axis of a swipe is used. For example, direction (0.8, 0.6) turns
        /// PivotY by deltaTime * _speed * 0.8, while a mostly vertical swipe turns PivotX with the
        /// sign flipped.
        /// </summary>
        private void OnRotate(Vector3 direction)
        {
            Debug.LogFormat("On rotate : {0}", direction);
            if (_activeTargetData != null && _activeTargetData.TrackableObject != null)
            {
                float absX = Mathf.Abs(direction.x);
                float absY = Mathf.Abs(direction.y);
                if (absX >= absY)
                {
                    float rotationY = Time.deltaTime * _speed * direction.x;
                    _activeTargetData.TrackableObject.PivotY.transform.Rotate(Vector3.up, rotationY);
                }
                else if (absX < absY)
                {
                    float rotationX = -1 * Time.deltaTime * _speed * direction.y;
                    _activeTargetData.TrackableObject.PivotX.transform.Rotate(Vector3.right, rotationX);
                }
            }
        }

        private void OnEnterState(TestState newState)
        {
            switch (newState)
            {
                case TestState.READY:
                    _activeTargetData = null;
                    elapsed = .0f;
                    break;
                case TestState.CAPTURED:
                    break;
            }
        }

        /// <summary>
        /// Corners are placed in the image target's local space, where its width spans x = -0.5 to
        /// 0.5 and its depth spans z = ±0.5 / aspect. For example, a 20×10 target has aspect 2, so
        /// its corners sit at z = ±0.25.
        /// </summary>
        private void UpdateState()
        {
            switch (curState)
            {
                case TestState.READY:
                    if (_activeTargetData != null)
                    {
                        elapsed += Time.deltaTime;
                        float aspect = _activeTargetData.ImageTarget.GetSize().x / _activeTargetData.ImageTarget.GetSize().y;
                        Vector3 point = new Vector3(0.5f, 0, -0.5f / aspect);
                        Vector3 worldPos = _activeTargetData.ImageTarget.transform.TransformPoint(point);
                        _screenPositions[2] = secondCamera.WorldToScreenPoint(worldPos);
                        // The two −z corners are shifted 15 screen pixels up after projection.
                        _screenPositions[2].y += 15;

                        point = new Vector3(-0.5f, 0, -0.5f / aspect);
                        worldPos = _activeTargetData.ImageTarget.transform.TransformPoint(point);
                        _screenPositions[3] = secondCamera.WorldToScreenPoint(worldPos);
                        _screenPositions[3].y += 15;

                        point = new Vector3(-0.5f, 0, 0.5f / aspect);
                        worldPos = _activeTargetData.ImageTarget.transform.TransformPoint(point);
                        _screenPositions[0] = secondCamera.WorldToScreenPoint(worldPos);
                        point = new Vector3(0.5f, 0, 0.5f / aspect);
                        worldPos = _activeTargetData.ImageTarget.transform.TransformPoint(point);
                        _screenPositions[1] = secondCamera.WorldToScreenPoint(worldPos);

                        elapsed %= detectPeriod;

                        HandleCaptureClick();
                    }

                    break;
                case TestState.CAPTURED:
                    break;
            }
        }

        /*
       Exit the current state and execute transition state
        */
        private void OnLeaveState(TestState oldState)
        {
            switch (oldState)
            {
                case TestState.READY:
                    break;
                case TestState.CAPTURED:
                    break;
            }
        }

        /*
            Transition from one state to the next
        */
        private void ChangeState(TestState newState)
        {
            if (newState != curState)
            {
                OnLeaveState(curState);
                curState = newState;
                OnEnterState(curState);
            }
        }

        private void OnDestroy()
        {
            // The Capturer and SlideInputHandler callbacks are unhooked so those components cannot
            // call into this destroyed controller.
            _capturer.OnTexture2DCreated = null;
            arCamera = null;
            secondCamera = null;
            _capturer = null;
            _activeTargetData = null;
            _screenPositions = null;
            capturedTexture = null;
            rectTexture = null;

            _slideInputHandler.OnRotate = null;
            _slideInputHandler = null;
        }
    }
}
