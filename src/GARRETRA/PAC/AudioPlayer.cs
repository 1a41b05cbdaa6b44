using System;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Plays a sound effect picked by array index from the inspector list through the audio manager
    /// singleton. Any exception, including an index outside the array, is logged as an error
    /// instead of being thrown.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        [SerializeField]
        AudioDetail[] _audios;

        private void OnDestroy()
        {
            _audios = null;
        }

        public void PlaySFX(int index)
        {
            try
            {
                com.kleberswf.lib.core.Singleton<AudioManager>.Instance.PlaySFX(_audios[index], false);
            }
            catch (System.Exception)
            {
                Debug.LogError("Failed play sfx, out of bound at index " + index);
            }
        }
    }
}
