/*
 * Singleton that matches fixed input sequences fed through Input and raises a named event through
 * OnEventRaises when one completes. Tutorial then AliMuza raises PlayerPlayTutorialAndAliMuza.
 * Ali, Ali, Muza, Logo, Logo, Logo, Muza, Ali raises UnlockEpisodeCheatActivated. Ali, Ali, Muza,
 * Muza, Ali, Ali, Logo, Logo raises TurnOffEpisodeDateLockingSystem. Any input that does not
 * continue the current sequence returns the machine to Initial.
 */
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA {
	[Prefab( "Finite State Machine" )]
	public class FiniteStateMachine : Singleton<FiniteStateMachine> {

		public enum State {
			Initial,

			Tutorial,
			AliMuza,
			S3,

			Cheat1,
			Cheat2,
			Cheat3,
			Cheat4,
			Cheat5,
			Cheat6,
			Cheat7,
			Cheat8,
			Cheat9,
			Cheat10,
			Cheat11,
		}

		public enum InputKey {
			Tutorial,
			AliMuza,
			Initial,
			Ali,
			Muza,
			Logo,
		}

		/// <summary>
		/// Optional listener, null-checked before each raise; assigning replaces any earlier
		/// handler.
		/// </summary>
		public UnityAction<string> OnEventRaises;
		[SerializeField] State _currentState;

        /// <summary>
        /// A wrong input resets to Initial without being read again, so Tutorial pressed in Cheat1
        /// lands in Initial, not Tutorial, and a new sequence needs another input.
        /// </summary>
        public void Input( InputKey input ) {
			switch ( _currentState ) {
				case State.Initial:
					if ( input == InputKey.Tutorial ) {
						_currentState = State.Tutorial;
					}
					else if ( input == InputKey.Ali ) {
						_currentState = State.Cheat1;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				// Covers Tutorial and any state without its own case, and returns to Initial after
				// one input.
				default:
					//State Tutorial
					if ( _currentState == State.Tutorial ) {
						if ( input == InputKey.AliMuza ) {
							if ( OnEventRaises != null )
								OnEventRaises( "PlayerPlayTutorialAndAliMuza" );
						}
						_currentState = State.Initial;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat1:
					if ( input == InputKey.Ali ) {
						_currentState = State.Cheat2;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat2:
					if ( input == InputKey.Muza ) {
						_currentState = State.Cheat3;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				// The shared prefix Ali, Ali, Muza branches here: Logo leads toward the unlock
				// sequence, Muza toward the date locking one.
				case State.Cheat3:
					if ( input == InputKey.Logo ) {
						_currentState = State.Cheat4;
					}
					else if ( input == InputKey.Muza ) {
						_currentState = State.Cheat8;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat4:
					if ( input == InputKey.Logo ) {
						_currentState = State.Cheat5;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat5:
					if ( input == InputKey.Logo ) {
						_currentState = State.Cheat6;
					}
					else {
						_currentState = State.Initial;
					}
					break;


				case State.Cheat6:
					if ( input == InputKey.Muza ) {
						_currentState = State.Cheat7;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				// Final step: the event fires only on Ali, and the machine resets either way.
				case State.Cheat7:
					if ( input == InputKey.Ali ) {
						if ( OnEventRaises != null )
							OnEventRaises( "UnlockEpisodeCheatActivated" );
					}
					_currentState = State.Initial;
					break;

				case State.Cheat8:
					if ( input == InputKey.Ali ) {
						_currentState = State.Cheat9;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat9:
					if ( input == InputKey.Ali ) {
						_currentState = State.Cheat10;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat10:
					if ( input == InputKey.Logo ) {
						_currentState = State.Cheat11;
					}
					else {
						_currentState = State.Initial;
					}
					break;

				case State.Cheat11:
					if ( input == InputKey.Logo ) {
						if ( OnEventRaises != null )
							OnEventRaises( "TurnOffEpisodeDateLockingSystem" );
					}
					_currentState = State.Initial;
					break;
			}
		}
	}
}
