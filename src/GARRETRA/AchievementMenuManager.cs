/*
 * Drives the achievement panel: opening and closing it, and an accordion-style list of achievement
 * items. OpenPanel pushes a back-button action onto HardButtonManager, and ClosePanel pops one.
 * Both are guarded by IsOpen, so each push is matched by one pop when the panel is toggled only
 * through these methods. Expand and FoldAllItems work on the inspector-filled _items array. They
 * also shift the vertical anchored position of _itemsHolder to make up for description areas that
 * collapse.
 */
using System.Linq;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    public class AchievementMenuManager : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;

        [SerializeField] private UIAchievement _uiAchievement;
        [SerializeField] private GameObject _achievementItemPrefab;
        [SerializeField] private RectTransform _itemsHolder;

        [SerializeField] private UnityEngine.UI.Button _backButton;

        [SerializeField, Header("Debug")] private UIAchievementItem[] _items;

        private bool _initialized = false;

        /// <summary>
        /// Built in Awake and pushed in OpenPanel, so the hardware back button plays the select
        /// sound and closes the panel.
        /// </summary>
        private UnityAction OnHardBackButtonPressed;
        public UnityAction OnClosed;
        public UnityAction OnOpened;

        /// <summary>
        /// Index of the currently expanded item, or -1 when none is expanded.
        /// </summary>
        private int _lastExpanded = -1;

        public GameObject Panel
        {
            get
            {
                return this._panel;
            }
        }

        public bool IsOpen
        {
            get
            {
                // Uses activeInHierarchy, so a panel whose parent is inactive reads as closed even
                // if the panel itself is active.
                return this._panel.activeInHierarchy;
            }
        }

        void Awake()
        {
            this._backButton.onClick.AddListener(() => { ClosePanel(); });
            // Starting hidden lets the first OpenPanel pass its IsOpen guard.
            this._panel.SetActive(false);


            OnHardBackButtonPressed = delegate ()
            {
                Singleton<AudioManager>.Instance.PlaySFX("select");
                ClosePanel();
            };
        }

        void OnDestroy()
        {
            this._panel = null;
            this._uiAchievement = null;
            this._achievementItemPrefab = null;
            this._itemsHolder = null;
            this._backButton = null;
            this._items = null;
        }

        public void InitAchievementView(UnityAction<EpisodeData> LoadEpisode)
        {
        }

        public void InitAchievementView()
        {
        }

        /// <summary>
        /// Expands the item at index and folds every other item, while a second tap on the expanded
        /// item folds it. An index outside _items folds all items and leaves _lastExpanded
        /// unchanged.
        /// </summary>
        public void Expand(int index)
        {
            Debug.Log("Expand");
            Singleton<AudioManager>.Instance.PlaySFX("select");

            for (int i = 0; i < this._items.Length; i++)
            {
                if (i == index)
                {
                    if (this._lastExpanded == index)
                    {
                        // fold current if its expanded
                        this._items[i].Fold();

                        // When the last item folds, the holder moves up by that item's description
                        // height, clamped at zero. For example, y = 300 with a 120-unit
                        // description becomes 180, and a 400-unit description gives 0.
                        if (index == this._items.Length - 1)
                        {
                            Vector2 holderPosition = this._itemsHolder.anchoredPosition;
                            holderPosition.y -= this._items[index].DescriptionRect.rect.height;
                            holderPosition.y = Mathf.Max(0, holderPosition.y);
                            this._itemsHolder.anchoredPosition = holderPosition;
                        }

                        this._lastExpanded = -1;
                    }
                    else
                    {
                        this._items[i].Expand();

                        // If the previously expanded item sits above the new one, its folding
                        // shifts content up. The holder is moved by that item's description height
                        // to make up for it.
                        if (this._lastExpanded > -1 && this._lastExpanded < i)
                        {
                            Vector2 holderPosition = this._itemsHolder.anchoredPosition;
                            holderPosition.y -= this._items[this._lastExpanded].DescriptionRect.rect.height;
                            holderPosition.y = Mathf.Max(0, holderPosition.y);
                            this._itemsHolder.anchoredPosition = holderPosition;
                        }

                        this._lastExpanded = i;
                    }
                }
                else
                {
                    this._items[i].Fold();
                }
            }
        }

        /// <summary>
        /// Folds every item and scrolls the holder back to the top (y = 0).
        /// </summary>
        public void FoldAllItems()
        {
            for (int i = 0; i < this._items.Length; i++)
            {
                this._items[i].Fold();
            }

            Vector2 holderPosition = this._itemsHolder.anchoredPosition;
            holderPosition.y = 0;
            this._itemsHolder.anchoredPosition = holderPosition;
        }

        public void ClosePanel()
        {
            if (!this.IsOpen)
                return;

            // Pops the action that OpenPanel pushed, so this must stay paired with the push there.
            Singleton<HardButtonManager>.Instance.PopLastAction();
            Singleton<AudioManager>.Instance.PlaySFX("select");

            this._panel.SetActive(false);

            if (this.OnClosed != null)
                this.OnClosed();
        }

        public void OpenPanel()
        {
            if (this.IsOpen)
                return;

            Singleton<HardButtonManager>.Instance.PushAction(this.OnHardBackButtonPressed);
            Singleton<AudioManager>.Instance.PlaySFX("select");

            // The view is prepared and folded before the panel becomes visible, so it never shows
            // a stale expanded state.
            InitAchievementView();

            FoldAllItems();

            this._panel.SetActive(true);

            if (this.OnOpened != null)
                this.OnOpened();
        }

    }
}
