/*
 * ScriptableObject asset that holds one cooking level's settings. These are the food sprites,
 * where the array index is the ingredient type, the background and character sprites, and the
 * counts of sets, goals and options. It also holds the time limit, the maximum goal quantity, the
 * food configuration text, a plate sprite and display flags. All values are read-only through
 * accessors.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Masak
{
    public class LevelConfigurations : ScriptableObject
    {
        [SerializeField]
        private Sprite[] _foodItemImage;

        [SerializeField]
        private Sprite _backgroundImage;

        [SerializeField]
        private int _countSet;

        [SerializeField]
        private float _maximumCompletionTime;

        [SerializeField]
        private int _countFoodGoal;

        [SerializeField]
        private int _countFoodOption;

        [SerializeField]
        private int _maximumGoalQuantity;

        [SerializeField]
        private Sprite[] _characterImage;

        /// <summary>
        /// One line per character, "animal - food, food", naming the sprites without their
        /// "Hewan_" and "Obj_" prefixes.
        /// </summary>
        [SerializeField]
        [TextArea]
        private string _foodConfigText;

        [SerializeField]
        private Sprite _gambarPiring;

        /// <summary>
        /// Defaults to true for new assets.
        /// </summary>
        [SerializeField]
        private bool _isDisplayMeja = true;

        [SerializeField]
        private bool _isDisplayBackgroundOptionPanel = true;

        [SerializeField]
        private bool _isAssociative;

        /// <summary>
        /// The index must lie within [0, FoodCount()). FoodIngredient.Type only checks the upper
        /// bound before calling this.
        /// </summary>
        public Sprite GetFoodImage(int index)
        {
            return _foodItemImage[index];
        }

        /// <summary>
        /// This count defines FoodIngredient.IngredientTypeCount.
        /// </summary>
        public int FoodCount()
        {
            return _foodItemImage.Length;
        }

        public Sprite BackgroundImage
        {
            get { return _backgroundImage; }
        }

        public int CountSet
        {
            get { return _countSet; }
        }

        public float MaxTime
        {
            get { return _maximumCompletionTime; }
        }

        public int CountGoal
        {
            get { return _countFoodGoal; }
        }

        public int CountOption
        {
            get { return _countFoodOption; }
        }

        public int MaxGoalQuantity
        {
            get { return _maximumGoalQuantity; }
        }

        public string GetFoodConfigText()
        {
            return _foodConfigText;
        }

        /// <summary>
        /// Returns the array itself, so changing its elements changes the asset's data.
        /// </summary>
        public Sprite[] CharacterImage
        {
            get { return _characterImage; }
        }

        public Sprite GambarPiring
        {
            get { return _gambarPiring; }
        }

        public bool IsDisplayMeja
        {
            get { return _isDisplayMeja; }
        }

        public bool IsDisplayBackgroundOptionPanel
        {
            get { return _isDisplayBackgroundOptionPanel; }
        }

        public bool IsAssociative
        {
            get { return _isAssociative; }
        }
    }
}
