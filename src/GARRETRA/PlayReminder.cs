/*
 * Shows a take-a-break reminder popup once the player has played long enough, then shows it again
 * at a second interval after each dismissal. A serialized Timer starts counting up in Start, and
 * Update runs a small state machine. A waiting state moves to a show state once the timer's
 * Counter passes _firstDuration or _secondReminder, and a show state opens the popup only while
 * CanOpenReminder is true. Opening the popup stops the timer and may freeze time. Closing it
 * restores time, restarts the timer and re-arms the second threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class PlayReminder : Singleton<PlayReminder>
    {
        /// <summary>
        /// Reminder cycle: WaitFirstNotification is used once, from Awake. After each close the
        /// state returns to WaitSecondNotification, so only the second interval repeats after the
        /// first reminder.
        /// </summary>
        public enum State
        {
            WaitFirstNotification,
            ShowFirstNotification,
            WaitConfirmation,
            WaitSecondNotification,
            ShowSecondNotification
        }


        /// <summary>
        /// Threshold compared against _timer.Counter before the first reminder; _secondReminder is
        /// the threshold used before every later one.
        /// </summary>
        [SerializeField] private float _firstDuration;
        [SerializeField] private float _secondReminder;
        [SerializeField] private State _state;
        [SerializeField] private RectTransform _holder;
        [SerializeField] private UISelamat _UIReminder;
        [SerializeField] private Sprite _reminderIcon;
        [SerializeField] private Timer _timer;

      
        /// <summary>
        /// Gate checked every frame while in a show state; while it is false the reminder stays
        /// pending and the timer keeps running.
        /// </summary>
        [Header("Debug"),SerializeField] private bool _canOpenReminder;

        public bool CanOpenReminder
        {
            get
            {
                return _canOpenReminder;
            }

            set
            {
                _canOpenReminder = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Reset here so that a state left set in the inspector cannot skip the first wait.
            _state = State.WaitFirstNotification;
        }

        void Start()
        {
            _timer.StartCountUp();
        }

        void Update()
        {
            // Because && binds tighter than ||, this reads as (waiting for the first reminder and
            // past _firstDuration) or (waiting for the second and past _secondReminder). Example:
            // with _firstDuration 3600, the switch happens on the first frame where Counter
            // exceeds 3600.
            if (_state == State.WaitFirstNotification && _timer.Counter > _firstDuration || (_state == State.WaitSecondNotification && _timer.Counter > _secondReminder))
            {
                if (_state == State.WaitFirstNotification)
                {
                    _state = State.ShowFirstNotification;
                }
                else if(_state == State.WaitSecondNotification)
                {
                    _state = State.ShowSecondNotification;
                }        
            }

            // Runs in the same frame as the transition above if the gate is already open,
            // otherwise on a later frame once CanOpenReminder becomes true.
            if (_state == State.ShowFirstNotification || _state == State.ShowSecondNotification)
            {
                if (CanOpenReminder)
                {
                    _timer.StopTimer();

                    // Leaving the show states before ShowReminder means only one popup instance is
                    // created per reminder.
                    _state = State.WaitConfirmation;
                    ShowReminder();
                }           
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _holder = null;
            _UIReminder = null;
            _reminderIcon = null;
            _timer = null;
        }

        /// <summary>
        /// Freezes time only in Comic and PointAndClick scenes, and only when the Exit panel is not
        /// open; Comic scenes also pause audio. Other scene types keep running behind the popup.
        /// </summary>
        private void ShowReminder()
        {
            if (GameData.Instance.CurrentSceneType == SceneType.Comic)
            {
                if (!UIGeneral.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 0;
                    AudioManager.Instance.Pause();
                }              
            }
            else if(GameData.Instance.CurrentSceneType == SceneType.PointAndClick)
            {
                if (!UIGeneral.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 0;
                }
            }

            UISelamat UIReminderInstance = Instantiate(_UIReminder);
            UIReminderInstance.transform.SetParent(_holder.transform, false);

            // CloseReminder is the only way back to a waiting state, so the cycle stays in
            // WaitConfirmation if the popup never invokes OnClosed.
            UIReminderInstance.OnClosed = CloseReminder;
            UIReminderInstance.Open(_reminderIcon, "Kamu sudah terlalu lama bermain, istirahat dulu yuk!");
        }

        

        /// <summary>
        /// Mirrors the pause rules of ShowReminder, then re-arms the second threshold and resumes
        /// the timer.
        /// </summary>
        private void CloseReminder()
        {
            if (GameData.Instance.CurrentSceneType == SceneType.Comic)
            {
                if (!UIGeneral.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 1;
                    AudioManager.Instance.UnPause();
                }
                    
            }
            else if (GameData.Instance.CurrentSceneType == SceneType.PointAndClick)
            {
                if (!UIGeneral.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 1;
                }
            }

            _state = State.WaitSecondNotification;
            _timer.StartTimer();
        }

        #region Application Pause Sytem
        /// <summary>
        /// Only logs the counter; the reminder state and the timer are left unchanged when the app
        /// is backgrounded or resumed.
        /// </summary>
        void OnApplicationPause(bool isPause)
        {
            Debug.Log("OnApplicationPause");

            if (isPause)
            {
                Debug.LogFormat("on paused timer : {0}", _timer.Counter);
            }
            else
            {
                Debug.LogFormat("on continue timer : {0}", _timer.Counter);
            }
        }

        #endregion

    }
}
