/*
 * Runs a parental gate popup that names four random digits from 1 to 9 as number words and expects
 * them tapped in order on dial buttons. Init wires the buttons, hides the popup and builds the
 * first question. Open shows it and pushes Close onto the hard back button stack, and Close pops
 * that entry, starts the close animation and raises OnClosed. Each dial press consumes the front
 * required digit whether it matches or not. Four matches raise OnCorrectAnswer and close the gate,
 * while a round ending short of four starts a new question; the animation's Closed event destroys
 * the object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.Experimental {
    public class UIParentalGate : MonoBehaviour {

        [SerializeField] Text _questionText;
        [SerializeField] Text _answerText;
        [SerializeField] InputField _answerInputField;
        [SerializeField] Button _sendButton;
        [SerializeField] Button _closeButton;

        PopupAnimator _anim;
        AnimationEventBroadcaster _animationEvent;
        /// <summary>
        /// When false, Close leaves the hard back button stack untouched.
        /// </summary>
        public bool ClearHardButton = true;

        UnityAction OnHardBackButtonPressed;
        public UnityAction OnClosed;
        public UnityAction OnCorrectAnswer;

        [SerializeField] List<Button> DialButtons;

        /// <summary>
        /// Digits still to be matched, front first; CheckAnswer removes from the front and
        /// CorrectLastInput puts one back.
        /// </summary>
        [SerializeField] List<int> requiredSequence;
        [SerializeField] List<int> inputtedSequence;

        /// <summary>
        /// Required digits already used by presses, in order, so an undo can restore the exact
        /// digit that press was checked against.
        /// </summary>
        List<int> consumedSequence = new List<int>();

        /// <summary>
        /// Count of presses in this round that matched their required digit; the gate passes when
        /// it reaches 4.
        /// </summary>
        public float _neededResult;

        void OnDestroy() {
            _answerInputField = null;
            _sendButton = null;
            _closeButton = null;
            _anim = null;
            _animationEvent = null;
        }

        /// <summary>
        /// Must run before Open or Close, since it looks up the PopupAnimator and
        /// AnimationEventBroadcaster on this object.
        /// </summary>
        public void Init() {

            _anim = GetComponent<PopupAnimator>();
            _animationEvent = GetComponent<AnimationEventBroadcaster>();

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction( Close );

            _animationEvent.OnEventRaises = OnEventRaises;
            _anim.Close();

            _sendButton = null;

            _closeButton.SetButtonAction( () => {
                Close();
            } );

            // Button index is the digit: index 0 is undo and index i enters digit i, so buttons 1
            // to 9 cover every digit a question can ask.
            for(int i = 0; i < DialButtons.Count; i++) {
                if(i == 0) {
                    DialButtons[i].onClick.AddListener( () => {
                        CorrectLastInput();
                    } );
                }
                else {
                    // Copied into a per-iteration local so each listener keeps its own digit
                    // rather than the shared loop variable.
                    int digit = i;
                    DialButtons[i].onClick.AddListener( () => {
                        CheckAnswer( digit );
                    } );

                    Debug.Log( "Set " + DialButtons[i].name + " value " + digit );
                }
            }

            GenerateQuestion();
        }

        void OnEventRaises( string eventKey ) {
            if ( eventKey == "Closed" ) {
                GameObject.Destroy( gameObject );
            }
        }

        public void Open() {
            if ( _anim.IsOpen ) {
                return;
            }
            _anim.Open();

            HardButtonManager.Instance.PushAction( OnHardBackButtonPressed );
            _answerInputField.text = string.Empty;
        }

        public void Close() {

            // With no animator, as after OnDestroy, only the back button entry is popped; a popup
            // already closed returns without popping.
            if ( _anim != null ) {
                if ( !_anim.IsOpen ) {
                    return;
                }
            }
            else {
                if ( ClearHardButton ) {
                    HardButtonManager.Instance.PopLastAction();
                }
                return;
            }


            if ( ClearHardButton ) {
                HardButtonManager.Instance.PopLastAction();
            }

            _anim.Close();

            if ( OnClosed != null ) {
                OnClosed();
            }
        }

        void GenerateQuestion() {
            requiredSequence = new List<int>();
            inputtedSequence = new List<int>();
            consumedSequence = new List<int>();

            _neededResult = 0;

            this._questionText.text = string.Empty;

            this._answerText.text = "----";
            UpdateAnswerPreview();

            for ( int i = 0; i < 4; i++ ) {
                // Unity's integer Range excludes the upper bound, so digits are 1 to 9 and each
                // has a word below.
                int randomValue = UnityEngine.Random.Range( 1, 10 );
                requiredSequence.Add( randomValue );

                switch ( randomValue ) {
                    case 1:
                        _questionText.text += "Satu";
                        break;
                    case 2:
                        _questionText.text += "Dua";
                        break;
                    case 3:
                        _questionText.text += "Tiga";
                        break;
                    case 4:
                        _questionText.text += "Empat";
                        break;
                    case 5:
                        _questionText.text += "Lima";
                        break;
                    case 6:
                        _questionText.text += "Enam";
                        break;
                    case 7:
                        _questionText.text += "Tujuh";
                        break;
                    case 8:
                        _questionText.text += "Delapan";
                        break;
                    case 9:
                        _questionText.text += "Sembilan";
                        break;
                }

                if ( i < 3 )
                    _questionText.text += ", ";
            }
        }

        void CheckAnswer( int value ) {
            if ( requiredSequence == null || requiredSequence.Count == 0 ) {
                return;
            }

            Debug.LogWarning( "Pressed " + value + " | Answer " + ( ( 4 - requiredSequence.Count ) + 1 ) + " of 4" );

            // A mismatch still consumes the front digit and only leaves the counter lower; with
            // required 3,7,2,5 and presses 3,7,9,5 the counter ends at 3 and the round restarts.
            if ( value == requiredSequence[0] ) {
                _neededResult++;
            }

            consumedSequence.Add( requiredSequence[0] );
            requiredSequence.RemoveAt( 0 );
            inputtedSequence.Add( value );

            if ( _neededResult == 4 ) {
                if ( OnCorrectAnswer != null )
                    OnCorrectAnswer();

                Close();
            }
            else {
                // Four presses were made with fewer than four matches, so a fresh question
                // replaces this one.
                if ( requiredSequence.Count == 0 ) {
                    GenerateQuestion();
                }
            }

            UpdateAnswerPreview();
        }

        /// <summary>
        /// Undo puts the last required digit back at the front of the required list. The correct
        /// counter drops only if the undone press was correct.
        /// </summary>
        void CorrectLastInput() {
            // Only presses of the current round can be undone, since GenerateQuestion empties
            // these lists. With required 3,7,2,5 and presses 3,7,9, undo puts 2 back in front and
            // keeps the counter at 2 because 9 did not match.
            if ( inputtedSequence == null || inputtedSequence.Count == 0 ) {
                return;
            }

            int lastRequired = consumedSequence[consumedSequence.Count - 1];
            consumedSequence.RemoveAt( consumedSequence.Count - 1 );
            bool wasCorrect = inputtedSequence[inputtedSequence.Count - 1] == lastRequired;

            requiredSequence.Insert( 0, lastRequired );
            inputtedSequence.RemoveAt( inputtedSequence.Count - 1 );

            if ( wasCorrect && _neededResult > 0 ) {
                _neededResult--;
            }

            UpdateAnswerPreview();
        }

        void UpdateAnswerPreview() {
            if ( _answerText == null ) {
                return;
            }

            string writtenAnswer = string.Empty;

            // Shows the pressed digits followed by dashes up to four places; presses 3 and 7
            // display as 37--.
            if(inputtedSequence == null || inputtedSequence.Count == 0) {
                _answerText.text = "----";
                return;
            }

            for ( int i = 0; i < 4; i++ ) {
                if ( i < inputtedSequence.Count ) {
                    writtenAnswer += inputtedSequence[i];
                }
                else {
                    writtenAnswer += "-";
                }

            }

            _answerText.text = writtenAnswer;
        }
    }
}
