/*
 * Makes a Button on the same object do three things on each click: fire the Animator's Interact
 * trigger, play an optional sound, and send a fixed input key to FiniteStateMachine. The listener
 * is added in Awake, so the Button and the Animator must both be on this object by then.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIInteractable : MonoBehaviour
    {

        [SerializeField]
        AudioDetail _SFX;

        [SerializeField]
        FiniteStateMachine.InputKey _input;

        const string _interactAnimKey = "Interact";
        Button _myButton;
        Animator _myAnim;

        private void Awake()
        {
            _myAnim = GetComponent<Animator>();
            _myButton = GetComponent<Button>();

            _myButton.onClick.AddListener(Interact);
        }

        private void OnDestroy()
        {
            _SFX = null;
            _myAnim = null;
            _myButton = null;
        }

        void Interact()
        {
            _myAnim.SetTrigger(_interactAnimKey);
            if (_SFX!=null)
                AudioManager.Instance.PlaySFX(_SFX);
            FiniteStateMachine.Instance.Input(_input);
        }

    }

}//namespace GARRETRA
