using UnityEngine;
using System.Collections;

namespace GARRETRA.Story
{
    public class AnimationStoryEvent : BaseStoryEvent
    {
        [SerializeField]
        [Header("Child Event")]
        private Animator _animator;

        [SerializeField]
        private string _triggerKey = "TRIGGER_KEY_HERE";

        public override IEnumerator ExecuteEvent()
        {
            _animator.SetTrigger(_triggerKey);
            yield return null; //Wait for one frame so animator animation will ready to play, especially when object just active
            // Waits until layer 0's current state has played once (normalizedTime ≥ 1). For a
            // looping state that means the end of its first pass.
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }
        }
    }
}
