/*
 * Shows one goal ingredient with a quantity label. Assigning Food copies only the given
 * ingredient's Type into this goal's own serialized FoodIngredient. It then shows the item as
 * non-interactive with its tick hidden, so the getter returns this goal's instance, not the one
 * assigned.
 */
using GARRETRA.Timeline;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Masak
{
    public class FoodIngredientGoal : MonoBehaviour
    {
        [SerializeField]
        private FoodIngredient _foodIngredient;

        [SerializeField]
        private Text _quantity;

        public FoodIngredient Food
        {
            get 
            { 
                return _foodIngredient; 
            }
            set
            {
                _foodIngredient.Type = value.Type;
                _foodIngredient.EnableGraphicComponent();
                _foodIngredient.SetInteractable(false);
                _foodIngredient.SetTickVisibility(false);
            }
        }

        private void OnDestroy()
        {
            _foodIngredient = null;
        }

        public void SetQuantityText()
        {
            // Writes the label as "x" followed by the number, for example a quantity of 3 gives
            // "x3".
            _quantity.text = "x" + _foodIngredient.Quantity;
        }

        public void SetQuantityText(int value)
        {
            _quantity.text = "x" + value;
        }

        /// <summary>
        /// Writes the given text exactly as it is, without the "x" prefix.
        /// </summary>
        public void SetQuantityText(string text)
        {
            _quantity.text = text;
        }
    }
}
