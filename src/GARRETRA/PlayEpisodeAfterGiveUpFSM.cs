/*
 * Two-state machine that raises "PlayEpisodeAfterGiveUp" through OnEventRaises only when
 * PlayEpisode directly follows GiveUpEpisode. Every input received in the GiveUpEpisode state
 * returns the machine to Initial. So the sequence GiveUpEpisode, Tutorial, PlayEpisode raises
 * nothing, while GiveUpEpisode, PlayEpisode raises the event once.
 */
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA {

  [Prefab("Play Episode After Give Up FSM")]
  public class PlayEpisodeAfterGiveUpFSM : 
    Singleton<PlayEpisodeAfterGiveUpFSM> {

    public enum State {
      Initial,
      GiveUpEpisode
    }

    public enum InputKey {
      Tutorial,
      GiveUpEpisode,
      PlayEpisode
    }

    [SerializeField]
    private State _currentState;

    public UnityAction<string> OnEventRaises;

    public void Input(InputKey input) {
      switch(_currentState) {
      case State.Initial:
        if(input == InputKey.GiveUpEpisode) {
          _currentState = State.GiveUpEpisode;
        }
        else {
          _currentState = State.Initial;
        }
        break;
      case State.GiveUpEpisode:
        if(input == InputKey.PlayEpisode) {
          if(OnEventRaises != null) {
            OnEventRaises("PlayEpisodeAfterGiveUp");
          }
        }
        _currentState = State.Initial;
        break;
      default:
        _currentState = State.Initial;
        break;
      }
    }
  }

}
