/*
 * Draggable food ingredient for the cooking mini-game. Type is an index into the food sprites of
 * the static LevelConfig. OnBeginDrag saves the item's sibling index and local position and leaves
 * a 0.8-scale clone at its spot as a placeholder. OnEndDrag destroys the clone and checks whether
 * the release was over the object whose name matches MasakGameManager.Panci. If so,
 * MasakGameManager checks the ingredient, and a valid one calls Success and makes the item
 * non-interactive. The item then always goes back to its saved parent, index and position.
 */
using GARRETRA.Timeline;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.Masak
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(CanvasGroup))]
    public class FoodIngredient : DragHandler
    {
        [SerializeField]
        [Header("Food Ingredient")]
        protected int Type_;

        [SerializeField]
        protected Image TickImage;

        [SerializeField]
        protected Sprite TransparentImage;
        [SerializeField]
        protected Sprite MyImageToDisplay;

        [SerializeField]
        protected string AppearAnimName;

        [SerializeField]
        protected string CorrectAnswerAnimName;

        protected int OldSiblingIndex;
        protected FoodIngredient TemporaryPlaceholder;
        protected Vector3 OldPosition;
        protected int Quantity_;
        protected bool IsInteractable_;

        /// <summary>
        /// Static, so every ingredient shares one level configuration. It must be assigned before
        /// Type or IngredientTypeCount is used.
        /// </summary>
        protected static LevelConfigurations LevelConfig_;
        public static LevelConfigurations LevelConfig 
        { 
            get 
            { 
                return LevelConfig_; 
            }
            set
            { 
                LevelConfig_ = value;
            }
        }

        public static int IngredientTypeCount 
        { 
            get 
            {
                return LevelConfig_.FoodCount();
            }
        }

        public int Type
        {
            get { return Type_; }
            set
            {
                // Values at or above the food count are ignored and the old type and sprite are
                // kept. With 5 food sprites, setting 5 does nothing, and setting 4 shows sprite 4.
                if(value < IngredientTypeCount)
                {
                    Type_ = value;
                    GetComponent<Image>().sprite = LevelConfig.GetFoodImage(value);
                    // Caches the sprite so that EnableGraphicComponent can restore it after
                    // DisableGraphicComponent has swapped in TransparentImage.
                    MyImageToDisplay = GetComponent<Image>().sprite;
                }
            }
        }

        public int Quantity
        {
            get { return Quantity_; }
            set
            {
                // Negative quantities are ignored; zero is accepted.
                if (value < 0)
                    return;

                Quantity_ = value;
            }
        }

        public bool IsInteractable
        {
            get { return IsInteractable_; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            TickImage = null;
            TransparentImage = null;
            MyImageToDisplay = null;
            TemporaryPlaceholder = null;
        }

        protected virtual void ProccessOnEndDrag(PointerEventData eventData)
        {
            //check if hovering on the cooking container and process any possible validation
            if (eventData.pointerEnter != null && eventData.pointerEnter.name == MasakGameManager.Instance.Panci.name)
            {
                bool result = MasakGameManager.Instance.CheckFoodIngredientValidity(this);

                if(result == true)
                {
                    MasakGameManager.Instance.Success();
                    SetInteractable(false);
                }
            }

            //finally return the food item to its original place
            transform.SetParent(MyOldParent);
            // Restores the item whether or not the drop was valid.
            transform.SetSiblingIndex(OldSiblingIndex);
            transform.localPosition = OldPosition;
        }

        protected void PlayAnimation(string animationName)
        {
            var animatorComponent = GetComponent<Animator>();
            // The Animator is enabled before playing, and the named state must exist on the
            // component.
            animatorComponent.enabled = true;
            animatorComponent.Play(animationName);
        }


        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The parent and sibling index are captured before base.OnBeginDrag, so the
            // placeholder lands where the item was whatever the base drag does to the hierarchy.
            OldSiblingIndex = transform.GetSiblingIndex();
            var tempParent = transform.parent;

            OldPosition = transform.localPosition;

            base.OnBeginDrag(eventData);

            // Instantiate(this) clones the whole GameObject, so the placeholder is a
            // FoodIngredient as well.
            TemporaryPlaceholder = Instantiate(this);
            TemporaryPlaceholder.transform.SetParent(tempParent, false);
            TemporaryPlaceholder.transform.SetSiblingIndex(OldSiblingIndex);

            TemporaryPlaceholder.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }


        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // Requires OnBeginDrag to have run and created the placeholder.
            Destroy(TemporaryPlaceholder.gameObject);

            TemporaryPlaceholder = null;

            base.OnEndDrag(eventData);
            ProccessOnEndDrag(eventData);
        }

        public void EnableGraphicComponent()
        {
            gameObject.GetComponent<Image>().enabled = true;
            gameObject.GetComponent<Image>().sprite = MyImageToDisplay;
            gameObject.GetComponentInChildren<Text>().enabled = true;

            SetInteractable(true);
        }

        public void DisableGraphicComponent()
        {
            // The Image stays enabled but shows the transparent sprite, and the child text is
            // hidden.
            gameObject.GetComponent<Image>().enabled = true;
            gameObject.GetComponent<Image>().sprite = TransparentImage;
            gameObject.GetComponentInChildren<Text>().enabled = false;

            SetInteractable(false);
        }

        public void PlayVanishingAnim()
        {
            // The vanishing state is the appear state's name followed by "Reversed", for example
            // "Appear" becomes "AppearReversed".
            PlayAnimation(AppearAnimName + "Reversed");
        }

        public void PlayCorrectAnim()
        {
            PlayAnimation(CorrectAnswerAnimName);
        }

        public void PlayEntranceAnim()
        {
            PlayAnimation(AppearAnimName);
        }

        public void SetInteractable(bool value)
        {
            IsInteractable_ = value;

            var canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.interactable = value;
            // With blocksRaycasts off, the item receives no pointer or drag events.
            canvasGroup.blocksRaycasts = value;
        }

        public void SetTickVisibility(bool value)
        {
            TickImage.gameObject.SetActive(value);

            // Showing the tick also plays the correct animation; hiding it plays nothing.
            if(value == true)
            {
                PlayCorrectAnim();
            }
        }
    }
}
