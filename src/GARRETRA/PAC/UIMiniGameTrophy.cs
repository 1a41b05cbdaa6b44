/*
 * Shows a star rating by activating as many star objects as the given count.
 */
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIMiniGameTrophy : MonoBehaviour
    {
        [SerializeField]
        private RectTransform[] _stars;

        private void OnDestroy()
        {
            _stars = null;
        }
        public void InitView(int star, bool completed)
        {
            for (int i = 0; i < _stars.Length; i++)
            {
                // For example, three stars with star = 2 shows indices 0 and 1, and a count above
                // the array length shows all of them.
                _stars[i].gameObject.SetActive(i < star);
            }
        }
    }
}
