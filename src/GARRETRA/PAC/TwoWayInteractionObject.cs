/*
 * Clickable scene object that the player walks to before its interaction fires. When Player is
 * already set, Interact raises OnObjectClicked at once. Otherwise it stores this object in a
 * target shared by all instances and sends the player along a path to _targetWalk; Update raises
 * the click once Player is set while this object is still the target. In edit mode and at start it
 * also sets its z depth and its camera trigger scale from its height. It saves and loads its
 * active flag, index and action type in PlayerPrefs by scene and object name.
 */
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [ExecuteInEditMode]
    public class TwoWayInteractionObject : MonoBehaviour, IPlayerPrefable
    {
        public enum ActionType
        {
            None,

            MainMission,
            SideMission,
            Door,
        }

        [SerializeField] private Transform _targetWalk;
        [SerializeField] private Transform _cameraTrigger;
        [SerializeField] protected TwoWayInteractionObject.ActionType _attachedActionType;
        
        [SerializeField] protected bool _active = true;
        /// <summary>
        /// Last value passed to SetEnableButton. It is kept even while inactive, so the Active
        /// setter can report it when the object becomes active again.
        /// </summary>
        [SerializeField, Header("Debug")] protected bool _lastStatus = true;
        /// <summary>
        /// Load falls back to -1 when no index has been saved.
        /// </summary>
        [SerializeField] private int _currentIndex = -1;

        private Transform _player;
        private float _depthThreshold;
        private ZoomSetting _zoomSetting;
        private Vector3 _defaultScale;
        /// <summary>
        /// Static, so there is one pending target for all instances: an Interact on another object
        /// replaces it.
        /// </summary>
        private static Transform _target;
        
        public UnityAction<TwoWayInteractionObject> OnObjectClicked;
        public UnityAction<bool> OnEnabled;
        public UnityAction<bool> OnActive;
        public UnityAction<Transform> OnTargetSet;

        /* Properties */
        public Transform Player
        {
            get { return _player; }
            set {
                _player = value;
            }
        }

        /// <summary>
        /// Setting true reports the last enable status through OnActive, and setting false always
        /// reports false whatever _lastStatus holds. The callback fires even when the value does
        /// not change.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set {
                _active = value;
                if (_active)
                {
                    if (OnActive != null)
                        OnActive(_lastStatus);
                }
                else
                {
                    if (OnActive != null)
                        OnActive(false);
                }
            }
        }

        public TwoWayInteractionObject.ActionType AttachedActionType {
            get { return _attachedActionType;}
            set { _attachedActionType = value; } }   
        
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Falls back to FindObjectOfType when the singleton instance is null. Layout runs in both
        /// modes, but in edit mode the method stops there. In play mode it reassigns Active to
        /// itself so that listeners hear the serialized state.
        /// </summary>
        void Start()
        {
            var instance = Singleton<GameManager>.Instance;

            if (instance == null)
                instance = FindObjectOfType<GameManager>();

            _depthThreshold = instance.CameraSetting.CameraHeightBound.Max;
            _zoomSetting = instance.ZoomSetting;
            _defaultScale = new Vector3(1f,1f,1f);
            CalculateDepth();
            Rescale();

            if (!Application.isPlaying) return;

            Active = _active;
        }

        protected virtual void OnDestroy()
        {
            _targetWalk = null;
            _cameraTrigger = null;

            _player = null;
            // Because _target is static, destroying any instance clears the pending target for
            // every instance.
            _target = null;
        }

        /// <summary>
        /// z becomes the height minus the camera's upper height bound, capped at 0. With a bound of
        /// 5, y = 3 gives z = -2, and y = 7 gives 2, which is capped to 0.
        /// </summary>
        void CalculateDepth()
        {
            Vector3 newPos = transform.position;
            newPos.z = Mathf.Clamp(transform.position.y - _depthThreshold, float.NegativeInfinity, 0f);
            transform.position = newPos;
        }

        /// <summary>
        /// Lower objects get a larger trigger, within the multiplier range. With Max 1.2, Min 0.8,
        /// speed 0.1 and threshold 2, y = 4 gives 1.2 + 0.1 × (2 − 4) = 1.0, while y = 0 gives 1.4,
        /// clamped to 1.2. Only _cameraTrigger is scaled, and its z is kept at 1.
        /// </summary>
        void Rescale()
        {
            float scaleData = _zoomSetting.ScaleRangeMultiplier.Max + (_zoomSetting.ScaleSpeed * (_zoomSetting.ZoomThreshold - transform.position.y));
            scaleData = Mathf.Clamp(scaleData, _zoomSetting.ScaleRangeMultiplier.Min, _zoomSetting.ScaleRangeMultiplier.Max);

            Vector3 scaleTarget = _defaultScale *scaleData;
            scaleTarget.z = 1;

            _cameraTrigger.localScale = scaleTarget;
        }

        /// <summary>
        /// In edit mode, enabling the object reruns Start so the layout refreshes; in play mode
        /// Unity calls Start itself.
        /// </summary>
        void OnEnable()
        {
            if (Application.isPlaying) return;
            Start();
        }

        protected virtual void Update()
        {
            //Called in Edit Mode
            if (!Application.isPlaying)
            {
                CalculateDepth();
                Rescale();
                return;
            }

            //Called in Runtime
            if ((_player != null) && (_target == transform))
            {
                _target = null;
                if (OnTargetSet != null) OnTargetSet(null);

                PlayerController.Instance.ArriveAtDestination();

                if (OnObjectClicked != null)
                    OnObjectClicked(this);
            }
        }
        
        /* Methods */
        public virtual void SetEnableButton(bool status)
        {
            // Repeated values are ignored. A new value is stored even while inactive, but it is
            // only reported through OnEnabled while active.
            if (_lastStatus == status) return;
            _lastStatus = status;

            if (!_active) return;

            if (OnEnabled != null)
                OnEnabled(status);
        }

        /// <summary>
        /// Logs the click and hides the click mark even for an inactive object; an inactive object
        /// does nothing more.
        /// </summary>
        public void Interact()
        {
            AnalyticsManager.Instance.ClickObject(SceneManager.GetActiveScene().name, this.gameObject.name);
            ClickMark.Instance.HiddenMark();
            if (_active)
            {
                // OnTargetSet receives this transform first. When the player is already here, it
                // is reset to null immediately below.
                if (OnTargetSet != null) OnTargetSet(transform);

                if (_player == null)
                {
                    _target = transform;
                    PlayerController.Instance.SetClickedTarget(_target.GetComponent<TwoWayInteractionObject>());
                    PlayerController.Instance.FindingPath(_targetWalk.position);
                }
                else
                {
                    if (OnTargetSet != null) OnTargetSet(null);

                    if (OnObjectClicked != null)
                        OnObjectClicked(this);
                    
                }
            }
        }

        /// <summary>
        /// Writes three ints. With directSave false, flushing to disk is left to a later
        /// PlayerPrefs.Save call.
        /// </summary>
        public virtual void Save(bool directSave)
        {
            var currentScene = SceneManager.GetActiveScene();
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(currentScene.name, this.gameObject.name), _active ? 1 : 0);

            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(currentScene.name, this.gameObject.name), _currentIndex);

            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(SceneManager.GetActiveScene().name, this.gameObject.name), (int)_attachedActionType);

            if (directSave)
                PlayerPrefs.Save();
        }

        public virtual void Load()
        {
            // The fallback values are the current serialized active flag and action type, and -1
            // for the index, so a first load keeps the inspector setup. Assigning through Active
            // also fires OnActive.
            Active = (PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(SceneManager.GetActiveScene().name, this.gameObject.name), _active ? 1 : 0) == 1 ? true : false);
            CurrentIndex = PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(SceneManager.GetActiveScene().name, this.gameObject.name), -1);

            _attachedActionType = (ActionType)PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(SceneManager.GetActiveScene().name, this.gameObject.name), (int)_attachedActionType);
        }
    }
}
