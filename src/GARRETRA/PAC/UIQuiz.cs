/*
 * Runs a multiple-choice quiz panel. Show writes the question and one answer per button, and sends
 * each tap to a callback with that button's index. The state methods swap button sprites to mark
 * answers correct or wrong, and switch input on or off. The object destroys itself when its
 * animator raises the "Destroy" event.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIQuiz : MonoBehaviour
    {
        [SerializeField]
        private PopupAnimator _panel;
        [SerializeField]
        private Text _question;
        [SerializeField]
        private Button[] _answerBtns;
        [Header("Effect")]
        [SerializeField]
        private Sprite _normalAnswerEffect;
        [SerializeField]
        private Sprite _correctAnswerEffect;
        [SerializeField]
        private Sprite _wrongAnswerEffect;

        private AnimationEventBroadcaster _animationEvent;

        /// <summary>
        /// Needs an AnimationEventBroadcaster on the same object, and the assignment replaces any
        /// callback it already had.
        /// </summary>
        private void Awake()
        {
            _animationEvent = GetComponent<AnimationEventBroadcaster>();
            _animationEvent.OnEventRaises = OnEventRaises;
        }

        private void OnDestroy()
        {

            _panel = null;
            _question = null;
            _answerBtns = null;
            _normalAnswerEffect = null;
            _correctAnswerEffect = null;
            _wrongAnswerEffect = null;
            _animationEvent = null;
        }

        /// <summary>
        /// Only the "Destroy" key has an effect; every other key is ignored.
        /// </summary>
        private void OnEventRaises(string key)
        {
            switch (key)
            {
                case "Destroy":
                    Destroy(gameObject);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passing index as a parameter gives each closure its own copy, so each button reports its
        /// own position and not the loop's final value.
        /// </summary>
        private void SetButtonAction(int index, UnityAction<int> ClickAction)
        {
            UIUtility.SetButtonAction(_answerBtns[index], () =>
            {
                ClickAction(index);
            });
        }

        /// <summary>
        /// Opens the panel with the question and each answer on its button; a tap on an answer
        /// hands its index to the click action.
        /// </summary>
        public void Show(string question, string[] answers, UnityAction<int> clickAction)
        {
            _question.text = question;
            // answers needs at least as many entries as there are buttons; extra answers are not
            // shown. Each label goes to the first Text found on or under its button.
            for (int i = 0; i < _answerBtns.Length; i++)
            {
                _answerBtns[i].GetComponentInChildren<Text>().text = answers[i];
                SetButtonAction(i, clickAction);
            }
            _panel.Open();
        }

        public void Close()
        {
            _panel.Close();
        }

        /// <summary>
        /// Restores the normal sprite and enables every button, undoing the correct, wrong and
        /// disabled states before the next question.
        /// </summary>
        public void ResetAllState()
        {
            for (int i = 0; i < _answerBtns.Length; i++)
            {
                _answerBtns[i].image.sprite = _normalAnswerEffect;
                _answerBtns[i].enabled = true;
            }
        }

        public void SetCorrectState(int index)
        {
            _answerBtns[index].image.sprite = _correctAnswerEffect;
        }

        public void SetWrongState(int index)
        {
            _answerBtns[index].image.sprite = _wrongAnswerEffect;
        }

        /// <summary>
        /// Disabling the Button component stops clicks but leaves the sprites unchanged.
        /// </summary>
        public void SetEnableButton(bool enable)
        {
            for (int i = 0; i < _answerBtns.Length; i++)
            {
                _answerBtns[i].enabled = enable;
            }
        }

    }
}
