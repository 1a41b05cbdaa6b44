using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Lays items out top to bottom in its content; the last item sets the content's height so that the
    /// list scrolls over all of them.
    /// </summary>
    public class ListViewVerticalGenerator : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private float _spacing;

        private float _nextY;

        public void GenerateList(int index, GameObject item, bool isEnd)
        {
            if (index == 0)
                _nextY = 0f;

            RectTransform rect = (RectTransform)item.transform;
            rect.SetParent(_content, false);
            rect.anchoredPosition = new Vector2(0f, -_nextY);
            _nextY += rect.rect.height + _spacing;

            if (isEnd)
                _content.sizeDelta = new Vector2(_content.sizeDelta.x, _nextY);
        }
    }
}
