using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// The "3, 2, 1" shown before a round; it removes itself when done.
    /// </summary>
    public class UICountDown : MonoBehaviour
    {
        [SerializeField]
        private Text _countText;
        [SerializeField]
        private int _count = 3;
        [SerializeField]
        private AudioDetail _tickSFX;

        private void OnDestroy()
        {
            _countText = null;
            _tickSFX = null;
        }

        /// <summary>One number a second, from _count down to 1.</summary>
        public IEnumerator Play()
        {
            for (int i = _count; i > 0; i--)
            {
                _countText.text = i.ToString();
                AudioManager.Instance.PlaySFX(_tickSFX);
                yield return new WaitForSeconds(1f);
            }
            Destroy(gameObject);
        }
    }
}
