using System.Collections.Generic;
using DG.Tweening;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityPatterns;

namespace GARRETRA
{
    /// <summary>
    /// The Islamic encyclopedia list, a page at a time: its items come from the object pool and go back to
    /// it when the page is cleared. The page number buttons sit in a strip that slides a group at a time,
    /// with previous/next page and first/last group buttons.
    /// </summary>
    public class UIIslamicEncyclopediaMenu : UIListPopup
    {
        [SerializeField]
        private Button _prevPageBtn;
        [SerializeField]
        private Button _nextPageBtn;
        [SerializeField]
        private Button _firstPageBtn;
        [SerializeField]
        private Button _lastPageBtn;
        [SerializeField]
        private Text _pageNumber;
        [SerializeField]
        private ScrollRect _pageNumberScrollRect;

        private List<Button> _pageNumberButtons = new List<Button>();
        private List<UIIslamicEncyclopediaItem> _items = new List<UIIslamicEncyclopediaItem>();

        public void SetPrevPageButtonAction(UnityAction Action) { _prevPageBtn.SetButtonAction(Action); }

        public void SetNextPageButtonAction(UnityAction Action) { _nextPageBtn.SetButtonAction(Action); }

        public void SetFirstPageButtonAction(UnityAction Action) { _firstPageBtn.SetButtonAction(Action); }

        public void SetLastPageButtonAction(UnityAction Action) { _lastPageBtn.SetButtonAction(Action); }

        public void AddPageNumberItem(Button button)
        {
            button.transform.SetParent(_pageNumberScrollRect.content, false);
            _pageNumberButtons.Add(button);
        }

        public Button GetButtonAt(int index)
        {
            return _pageNumberButtons[index];
        }

        public void AddItem(UIIslamicEncyclopediaItem item)
        {
            _items.Add(item);
            AddItem(item.transform);
        }

        /// <summary>Gives the page's items back to the pool.</summary>
        public void ClearList()
        {
            foreach (UIIslamicEncyclopediaItem item in _items)
                item.gameObject.Recycle();
            _items.Clear();
        }

        /// <summary>Page is counted from 1.</summary>
        public void SetPageNumber(int page, int totalPage)
        {
            _pageNumber.text = string.Format("{0}/{1}", page, totalPage);
        }

        /// <summary>
        /// Previous and next work inside the pages, first and last inside the groups (page and group
        /// counted from 0).
        /// </summary>
        public void SetPagingButtonsEnable(int page, int totalPage, int groupPage, int totalGroupPage)
        {
            _prevPageBtn.interactable = page > 0;
            _nextPageBtn.interactable = page < totalPage - 1;
            _firstPageBtn.interactable = groupPage > 0;
            _lastPageBtn.interactable = groupPage < totalGroupPage - 1;
        }

        /// <summary>Slides the page number strip by x over the duration, then calls OnCompleted.</summary>
        public void SlidePageNumberScrollRect(float x, float duration, TweenCallback OnCompleted)
        {
            RectTransform content = _pageNumberScrollRect.content;
            content.DOAnchorPos(content.anchoredPosition + new Vector2(x, 0f), duration).OnComplete(OnCompleted);
        }
    }
}
