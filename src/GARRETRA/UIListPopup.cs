using UnityEngine;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// A popup holding a scrolling list: items are put in the scroll content in the order they are added.
    /// </summary>
    public class UIListPopup : UIPopup
    {
        [SerializeField]
        private ScrollRect _itemListScrollRect;

        public void AddItem(Transform item)
        {
            item.SetParent(_itemListScrollRect.content, false);
        }

        /// <summary>Back to the start of the list.</summary>
        public void ResetItemListScrollRect()
        {
            UIUtility.ResetScroll(_itemListScrollRect);
        }
    }
}
