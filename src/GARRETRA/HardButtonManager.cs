using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    /// <summary>
    /// The device's back button: screens push what back does while they are shown and pop it when they close;
    /// a back press runs the action on top.
    /// </summary>
    public class HardButtonManager : Singleton<HardButtonManager>
    {
        private readonly List<UnityAction> _actions = new List<UnityAction>();

        /// <summary>A distinct action, so that a screen can recognise it on top of the stack.</summary>
        public static UnityAction CreateAction(UnityAction action)
        {
            return () => action();
        }

        public void PushAction(UnityAction action)
        {
            _actions.Add(action);
        }

        public UnityAction PeekLastAction()
        {
            return _actions.Count > 0 ? _actions[_actions.Count - 1] : null;
        }

        public UnityAction PopLastAction()
        {
            UnityAction last = PeekLastAction();
            if (_actions.Count > 0)
                _actions.RemoveAt(_actions.Count - 1);
            return last;
        }

        public void Clear()
        {
            _actions.Clear();
        }
    }
}
