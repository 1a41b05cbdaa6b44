using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
    /// <summary>
    /// Runs the prayer puzzle: one piece is pressed or dragged at a time, every drop that brings a
    /// piece new to its slot is checked, and a row whose slots all hold their pieces is complete.
    /// Slots only take their own piece, so a filled slot is a right one.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public enum DragState { Idle, PointerDown, Drag, Swap }

        /// <summary>
        /// The row holders, top to bottom; each holds its row's slots.
        /// </summary>
        [SerializeField] private Transform[] _rows;
        [SerializeField] private Animator _ali;
        [SerializeField] private GameObject _wrongEffect;
        [SerializeField] private AudioDetail _wrongSFX;
        [SerializeField] private AudioDetail _rowCompletedSFX;
        [SerializeField] private GameObject _completedPanel;

        private static GameManager _instance;
        public static GameManager Instance { get { return _instance; } }

        private DragState _currentState = DragState.Idle;
        private bool[] _rowCompleted;

        public DragState CurrentState { get { return _currentState; } }

        /// <summary>
        /// Set by a slot when a drop brings it a piece it did not hold; the dragged piece clears it
        /// when it has asked for the check.
        /// </summary>
        public bool IsNewItem { get; set; }

        private void Awake()
        {
            _instance = this;
            _rowCompleted = new bool[_rows.Length];
        }

        private void OnDestroy()
        {
            _rows = null;
            _ali = null;
            _wrongEffect = null;
            _completedPanel = null;
            _instance = null;
        }

        public void ChangeDragStateTo(DragState state)
        {
            _currentState = state;
        }

        /// <summary>
        /// Turns raycasts on or off for every piece but the given one.
        /// </summary>
        public void SetActiveRaycastExcept(GameObject except, bool value)
        {
            foreach (MiniGame1DragHandler piece in FindObjectsOfType<MiniGame1DragHandler>())
            {
                if (piece.gameObject != except)
                {
                    piece.GetComponent<CanvasGroup>().blocksRaycasts = value;
                }
            }
        }

        /// <summary>
        /// A row is complete when each of its slots holds a piece; its pieces then show the right
        /// symbol. The prayer is done when every row is.
        /// </summary>
        public void CheckForValidation()
        {
            int completedRowCount = 0;
            for (int i = 0; i < _rows.Length; i++)
            {
                bool full = true;
                foreach (MiniGame1SlotDropZone slot in _rows[i].GetComponentsInChildren<MiniGame1SlotDropZone>())
                {
                    if (slot.GetComponentInChildren<MiniGame1DragHandler>() == null)
                    {
                        full = false;
                    }
                }

                if (full)
                {
                    completedRowCount++;
                    if (!_rowCompleted[i])
                    {
                        _rowCompleted[i] = true;
                        foreach (PlayVerseManager verse in _rows[i].GetComponentsInChildren<PlayVerseManager>())
                        {
                            verse.ShowRightSymbol();
                        }
                        Singleton<AudioManager>.Instance.PlaySFX(_rowCompletedSFX, false);
                    }
                }
            }

            if (completedRowCount == _rows.Length)
            {
                _completedPanel.SetActive(true);
            }
        }

        public void PlayWrongAnimation(Vector3 position)
        {
            Instantiate(_wrongEffect, position, Quaternion.identity);
            Singleton<AudioManager>.Instance.PlaySFX(_wrongSFX, false);
        }

        /// <summary>
        /// Ali prays along while a verse is read.
        /// </summary>
        public void PlayAliDoa(bool value)
        {
            _ali.SetBool("IsPraying", value);
        }
    }
}
