/*
 * Fills a panel with a title, an optional explanation and an icon made from a prefab, which is
 * placed under the icon holder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UINewCharacter : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _explanation;
        [SerializeField]
        private RectTransform _iconHolder;

        private void OnDestroy()
        {
            _name = null;
            _explanation = null;
            _iconHolder = null;
        }

        public void InitView(string title, string explanation, GameObject iconPrefab)
        {
            _name.text = title;
            // A null or empty explanation leaves the previous text in place.
            if (!string.IsNullOrEmpty(explanation))
            {
                _explanation.text = explanation;
            }

            // Removes the first child, which is the icon from an earlier call; Unity defers
            // Destroy until the end of the frame.
            if (_iconHolder.childCount > 0)
            {
                Destroy(_iconHolder.GetChild(0).gameObject);
            }

            if (iconPrefab != null)
            {
                GameObject icon = Instantiate(iconPrefab);
                icon.transform.SetParent(_iconHolder, false);
            }
        }
    }
}
