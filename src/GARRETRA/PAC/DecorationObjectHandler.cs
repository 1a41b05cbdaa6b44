/*
 * Base behaviour for a scene decoration with an Animator. Play reports a click on this object, by
 * scene name and object name, to the analytics manager; an override that skips base.Play sends no
 * report.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    public class DecorationObjectHandler : MonoBehaviour
    {

        [SerializeField]
        protected Animator _animator;

        public Animator Animator
        {
            get { return _animator; }
            set { _animator = value; }
        }

        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {
            _animator = null;
        }

        public virtual void Play()
        {
            Singleton<AnalyticsManager>.Instance.ClickObject(SceneManager.GetActiveScene().name, name);
        }
    }
}
