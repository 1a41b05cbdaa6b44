using UnityEngine;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// The parent-message inbox: a scroll list of the message items it is opened with.
    /// </summary>
    public class UIParentMessage : UIPopup
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private RectTransform _itemHolder;

        public void Open(UIParentMessageItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].transform.SetParent(_itemHolder, false);
            }
            SyncScroll();
            Open();
        }

        /// <summary>
        /// Brings the list back to its top after items were added or removed.
        /// </summary>
        public void SyncScroll()
        {
            UIUtility.ResetScroll(_scrollRect);
        }
    }
}
