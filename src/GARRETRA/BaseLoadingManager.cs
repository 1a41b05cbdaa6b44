/*
 * Runs registered coroutines one after another, updates a loading bar after each one finishes, and
 * then loads the configured scene. Subclasses must call RegisterProcess before Start, because
 * Start captures the queue size as the total used for progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public abstract class BaseLoadingManager : MonoBehaviour
    {
        [SerializeField]
        UILoading _UILoading;
        [SerializeField]
        string _loadSceneOnComplete;

        Queue<IEnumerator> _processes = new Queue<IEnumerator>();

        int _totalProcess;

        bool _failed;

        private void Start()
        {
            // With 4 processes, progress after the first one reads (4 - 3) / 4 = 0.25. With none,
            // the loop is skipped, so there is no division by zero, and the scene loads at once.
            _totalProcess = _processes.Count;
            StartProcess();
        }

        private void OnDestroy()
        {
            _UILoading = null;
            _processes = null;
        }

        public void RegisterProcess(IEnumerator process)
        {
            _processes.Enqueue(process);
        }

        public void StartProcess()
        {
            StartCoroutine(DoProcess());
        }

        IEnumerator DoProcess()
        {
            while (_processes.Count > 0)
            {
                // Waits for the whole nested coroutine before the next one is dequeued.
                yield return StartCoroutine(_processes.Dequeue());
                _UILoading.UpdateView((float)(_totalProcess - _processes.Count) / _totalProcess);
                if (_failed)
                    break;
            }

            if (!_failed)
                SceneManager.LoadScene(_loadSceneOnComplete);
        }
    }
}
