/*
 * Shows the frame rate in an optional text field and keeps one instance alive across scene loads;
 * a later copy destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA {

  public class PerformanceManager : MonoBehaviour {

    [SerializeField]
    private Text _fpsText;

    private static PerformanceManager _instance;

    private void Awake() {
      if(_instance == null) {
        _instance = this;
      }
      else {
        Destroy(gameObject);
      }

      DontDestroyOnLoad(gameObject);
    }

    private void Update() {
      if(_fpsText != null) {
        // The value is truncated, so a smoothDeltaTime of 0.016 gives 62.5 and shows 62.
        _fpsText.text = "FPS : " + (int)(1f / Time.smoothDeltaTime);
      }
    }

    private void OnDestroy() {
      _fpsText = null;
      if(_instance == this) {
        _instance = null;
      }
    }
  }

}
