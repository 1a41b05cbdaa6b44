using UnityEngine;

namespace GARRETRA.MiniGame.Masak
{
    /// <summary>
    /// Data for one level of the cooking game.
    /// </summary>
    public class LevelConfigurations : ScriptableObject
    {
        /// <summary>
        /// The food type is the index into this array, so types run from 0 to length minus 1.
        /// </summary>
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

        /// <summary>
        /// Throws when index is outside the array.
        /// </summary>
        public Sprite GetFoodImage(int index)
        {
            return _foodItemImage[index];
        }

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
    }
}
