/*
 * Fills a panel with a title and an explanation, and each time the panel is enabled it resets the
 * scroll view after one second, so a reopened entry starts from the reset position instead of
 * where it was left.
 */
using GARRETRA.Data;
using GARRETRA.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIIslamicEncyclopedia : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _explanation;
        [SerializeField]
        private ScrollRect _scroll;

        private void OnDestroy()
        {
            _name = null;
            _explanation = null;
            _scroll = null;
        }

        public void InitView(string title, string explanation)
        {
            _name.text = title;

            // A null or empty explanation is written as an empty string, so no text from an
            // earlier entry stays on screen.
            if (!string.IsNullOrEmpty(explanation))
            {
                _explanation.text = explanation;
            }
            else
            {
                _explanation.text = string.Empty;
            }
        }
        private void OnEnable()
        {
            Debug.LogFormat("Onenable");
            StartCoroutine(ResetScroll());
        }
        IEnumerator ResetScroll()
        {
            yield return new WaitForSeconds(1);
            UIUtility.ResetScroll(_scroll);
        }
    }
}
