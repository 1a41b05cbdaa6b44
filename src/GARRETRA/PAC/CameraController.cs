/*
 * Keeps an orthographic camera following a target inside horizontal and vertical bounds taken from
 * GameManager's camera settings, and can tween to a new target or zoom. CheckInit runs lazily on
 * the first SetTarget or Zoom. It sizes the camera so its view fits the bounds and stores that
 * size as the base for zooming. Each frame Update refreshes the cached half view width, then
 * LateUpdate snaps the camera to the clamped target position, except while a tween has set
 * _animating. Save and Load keep the size and the target's name per scene in PlayerPrefs.
 */
using DG.Tweening;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    public class CameraController : Singleton<CameraController>
    {
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private Transform _target;
        [SerializeField]
        private float _speedMovement;
        [SerializeField]
        private bool _animating;
        private float _halfCameraViewWidth;
        private float _defaultorthographicSize;
        /// <summary>
        /// Left and right world x limits for the camera view; they stay zero until CheckInit copies
        /// them from the settings.
        /// </summary>
        private GARRETRA.Utility.RangeValueFloat _cameraMoveBound = new GARRETRA.Utility.RangeValueFloat(0, 0);
        /// <summary>
        /// Bottom and top world y limits for the view, also filled by CheckInit.
        /// </summary>
        private GARRETRA.Utility.RangeValueFloat _cameraHeightBound = new GARRETRA.Utility.RangeValueFloat(0, 0);
        /// <summary>
        /// Set only after a camera was found and sized, so CheckInit does its work at most once.
        /// </summary>
        private bool hasInit;

        public Camera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        [Header("Debug")]
        [SerializeField]
        private Color _boundColor = Color.clear;

        public UnityAction OnCameraTargetChanged;
        public UnityAction OnZoomCompleted;

        /// <summary>
        /// Returns false without setting hasInit while no camera exists, so callers skip their work
        /// and the next call tries again.
        /// </summary>
        public bool CheckInit()
        {
            if (!hasInit)
            {
                if (_camera == null)
                {
                    _camera = Camera.main;
                }
                if (_camera == null)
                {
                    return false;
                }

                _cameraMoveBound = GameManager.Instance.CameraSetting.CameraMoveBound;
                _cameraHeightBound = GameManager.Instance.CameraSetting.CameraHeightBound;
                    // กำหนดความสูงของกล้อง min/2 ,max/2
                float newOrtographSize = Mathf.Abs(_cameraHeightBound.Max - _cameraHeightBound.Min) / 2;
                // Worked case: height bounds 0..10 give size 5, and at aspect 16:9 that view is
                // about 17.8 wide; a move range of -5..5 (width 10) then shrinks the size to 10 /
                // (2 × 1.78) ≈ 2.81, so the view fits between the side bounds.
                float sizeCamera = Mathf.Abs(_cameraMoveBound.Max - _cameraMoveBound.Min);

                if (newOrtographSize * _camera.aspect * 2 > sizeCamera)
                {
                                //อัตราความสูงของกล้อง หาร 2 หleft*aspect = อัตราส่วน width ของกล้องใน Scene 
                                // width ของกล้องต้องไม่เกิน sizeCamera  = หาค่า width ของกล้อง = sizeCamera/aspect  = ความสูงของกล้อง
                    newOrtographSize = sizeCamera / (2 * _camera.aspect);
                }

                // Keeps x and z and sets y to the lower height bound plus the orthographic size
                // the camera has at this point.
                _camera.transform.position = new Vector3(_camera.transform.position.x,
                    Mathf.Min(_cameraHeightBound.Min, _cameraHeightBound.Max) + _camera.orthographicSize,
                    _camera.transform.position.z);

                float cameraBoundSizeX = Mathf.Abs(_cameraMoveBound.Max - _cameraMoveBound.Min);
                // _halfCameraViewWidth comes from the latest Update, so this second fit check uses
                // the view size from that frame, not newOrtographSize.
                if (_halfCameraViewWidth * 2 > cameraBoundSizeX)
                {
                    newOrtographSize = cameraBoundSizeX / 2 / _camera.aspect;
                }

                _camera.orthographicSize = newOrtographSize;
                // Zoom multiples are applied to this stored size, not to the current one.
                _defaultorthographicSize = _camera.orthographicSize;

                hasInit = true;
            }

            return true;
        }

        /// <summary>
        /// Cached every frame, so the clamp in GetCameraPosition follows size changes, including
        /// those made by a zoom tween.
        /// </summary>
        void Update()
        {
            _halfCameraViewWidth = _camera.orthographicSize * _camera.aspect;
        }

        /// <summary>
        /// Runs after all Update calls, so a target moved this frame is followed in the same frame.
        /// </summary>
        void LateUpdate()
        {
            HandleMovement();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _camera = null;
            _target = null;
        }

        private void HandleMovement()
        {
            // Skipped while a tween moves the camera, so per-frame snapping does not fight
            // DOTween.
            if (_animating)
                return;
            if (_target == null)
                return;

            _camera.transform.position = GetCameraPosition(_target.position);
        }

        private Vector3 GetCameraPosition(Vector3 targetPos)
        {
            // clamp = ช่วยหาค่าตัวเลขที่อยู่ระหว่าง ช่วงสองตัว
                        //_halfCameraViewWidth คือระยะจุดกึ่งกลางของจอกล้อง
                            // เอาค่ากลางของกล้องลบด้วย Bound min
            Vector3 newTargetPos = targetPos; 
            // x is held where both view edges stay inside the move bound: with bounds -10..10 and
            // half width 4, a target at x 8 gives 6.
            newTargetPos.x = Mathf.Clamp(newTargetPos.x, _cameraMoveBound.Min + _halfCameraViewWidth,
                _cameraMoveBound.Max - _halfCameraViewWidth);

            // The same rule for y, using the orthographic size as half the view height.
            newTargetPos.y = Mathf.Clamp(newTargetPos.y, _cameraHeightBound.Min + _camera.orthographicSize,
                _cameraHeightBound.Max - _camera.orthographicSize);

            // Only x and y follow the target; the camera keeps its own depth.
            newTargetPos.z = _camera.transform.position.z;
            return newTargetPos;
        }

        /// <summary>
        /// Clamps against the view size a zoom will end at, so the end point of the zoom already
        /// lies inside the bounds.
        /// </summary>
        private Vector3 GetCameraPosition(Vector3 targetPos, float targetOrtographicSize)
        {
            float targetHalfCameraViewWidth = targetOrtographicSize * _camera.aspect;

            Vector3 newTargetPos = targetPos;
            newTargetPos.x = Mathf.Clamp(newTargetPos.x, _cameraMoveBound.Min + targetHalfCameraViewWidth,
                _cameraMoveBound.Max - targetHalfCameraViewWidth);

            newTargetPos.y = Mathf.Clamp(newTargetPos.y, _cameraHeightBound.Min + targetOrtographicSize,
                _cameraHeightBound.Max - targetOrtographicSize);

            newTargetPos.z = _camera.transform.position.z;

            return newTargetPos;
        }

        /// <summary>
        /// Draws the side bounds as vertical lines and the height bounds as horizontal lines, each
        /// centred on the world origin and sized from the current view.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if(_camera == null)
            {
                return;
            }
            Gizmos.color = _boundColor;
            Vector3 start = new Vector3(_cameraMoveBound.Min, _camera.orthographicSize, 0f);
            Vector3 end = new Vector3(_cameraMoveBound.Min, -_camera.orthographicSize, 0f);
            Gizmos.DrawLine(start, end);

            start = new Vector3(_cameraMoveBound.Max, _camera.orthographicSize, 0f);
            end = new Vector3(_cameraMoveBound.Max, -_camera.orthographicSize, 0f);
            Gizmos.DrawLine(start, end);

            float halfWidth = _camera.orthographicSize * _camera.aspect;
            start = new Vector3(-halfWidth, _cameraHeightBound.Max, 0f);
            end = new Vector3(halfWidth, _cameraHeightBound.Max, 0f);
            Gizmos.DrawLine(start, end);

            start = new Vector3(-halfWidth, _cameraHeightBound.Min, 0f);
            end = new Vector3(halfWidth, _cameraHeightBound.Min, 0f);
            Gizmos.DrawLine(start, end);
        }

        /// <summary>
        /// Clearing _animating lets LateUpdate resume following the target set before the tween.
        /// </summary>
        private void OnSetTargetComplete()
        {
            _animating = false;
            if (OnCameraTargetChanged != null)
            {
                OnCameraTargetChanged.Invoke();
            }
        }

        /// <summary>
        /// Zoom leaves _target null, so after this the camera stays where the tween put it until
        /// SetTarget is called.
        /// </summary>
        private void OnZoomComplete()
        {
            _animating = false;
            if (OnZoomCompleted != null)
            {
                OnZoomCompleted.Invoke();
            }
        }

        /// <summary>
        /// Snaps at once, and a null target stops following; the change event fires even when
        /// CheckInit fails.
        /// </summary>
        public void SetTarget(Transform target)
        {
            if (CheckInit())
            {
                _target = target;
                if (target != null)
                {
                    _camera.transform.position = GetCameraPosition(_target.position);
                }
            }

            if (OnCameraTargetChanged != null)
            {
                OnCameraTargetChanged.Invoke();
            }
        }

        /// <summary>
        /// The end point is clamped from where the target stands when the tween starts, and
        /// following resumes in OnSetTargetComplete; without a camera nothing moves and the event
        /// fires at once.
        /// </summary>
        public void SetTarget(Transform target, float duration)
        {
            if (CheckInit())
            {
                _animating = true;
                _target = target;
                _camera.transform.DOMove(GetCameraPosition(_target.position), duration)
                    .OnComplete(OnSetTargetComplete);
            }
            else
            {
                if (OnCameraTargetChanged != null)
                {
                    OnCameraTargetChanged.Invoke();
                }
            }
        }

        public void Zoom(Transform target, float multiple, float duration)
        {
            if (CheckInit())
            {
                _animating = true;
                // Following stops for the zoom; a null target argument falls back to the target
                // that was being followed.
                Transform previousTarget = _target;
                _target = null;
                float targetOrtographicSize = CalculateTargetOrthographicSize(multiple);
                if (target == null)
                {
                    target = previousTarget;
                }
                // The move starts the sequence and the size tween is inserted at time 0, so both
                // run together over duration; when CheckInit fails nothing runs and
                // OnZoomCompleted does not fire.
                Sequence sq = DOTween.Sequence();
                sq.OnComplete(OnZoomComplete);
                sq.Append(_camera.transform.DOMove(GetCameraPosition(target.position, targetOrtographicSize),
                    duration));
                sq.Insert(0, _camera.DOOrthoSize(targetOrtographicSize, duration));
                sq.Play();
            }
        }

        /// <summary>
        /// For example a base size of 5 with multiple 0.5 gives 2.5, a closer view.
        /// </summary>
        public float CalculateTargetOrthographicSize(float multiple)
        {
            return _defaultorthographicSize*multiple;
        }

        /// <summary>
        /// PlayerPrefs.GetFloat gives 0 when the key is missing, and if the controller has not
        /// initialised yet, CheckInit, reached through SetTarget, replaces this loaded size. The
        /// target is looked up by object name; when none is found the camera stops following.
        /// </summary>
        public void Load()
        {
            _camera.orthographicSize =
                PlayerPrefs.GetFloat(PlayerPrefsKey.CameraOrthographicSize(SceneManager.GetActiveScene().name));
            string targetName = PlayerPrefs.GetString(PlayerPrefsKey.CameraTarget(SceneManager.GetActiveScene().name));
            if (!string.IsNullOrEmpty(targetName))
            {
                GameObject found = GameObject.Find(targetName);
                SetTarget(found != null ? found.transform : null);
            }
            else
            {
                SetTarget(null);
            }
        }

        public void Save(bool directSave)
        {
            var scene = SceneManager.GetActiveScene();
            PlayerPrefs.SetFloat(PlayerPrefsKey.CameraOrthographicSize(scene.name),
                _camera.orthographicSize);

            // If the target's parent has a SpineCharacterController, the parent's name is stored
            // so Load finds the character object; an empty name means no target.
            string targetName = _target != null
                ? (_target.parent != null && _target.parent.GetComponent<SpineCharacterController>() != null
                    ? _target.parent.gameObject.name
                    : _target.GetComponent<Transform>().gameObject.name)
                : string.Empty;
            PlayerPrefs.SetString(PlayerPrefsKey.CameraTarget(SceneManager.GetActiveScene().name), targetName);
            // Without directSave the values stay in PlayerPrefs memory until something else saves
            // them.
            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }
    }
}
