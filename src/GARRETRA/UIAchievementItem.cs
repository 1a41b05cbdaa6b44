using UnityEngine;

namespace GARRETRA
{
    /// <summary>An achievement in the list: its description shows when expanded and hides when folded.</summary>
    public class UIAchievementItem : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _descriptionRect;

        public RectTransform DescriptionRect { get { return _descriptionRect; } }

        public bool IsExpanded { get { return _descriptionRect.gameObject.activeSelf; } }

        public void Expand()
        {
            _descriptionRect.gameObject.SetActive(true);
        }

        public void Fold()
        {
            _descriptionRect.gameObject.SetActive(false);
        }
    }
}
