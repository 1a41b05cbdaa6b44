/*
 * Wraps a draggable FoodIngredient as a selectable option. Assigning the item copies only its
 * Type, then shows the item and makes it interactive. Each frame the option's own Image is tinted
 * grey (0.65) while the item is non-interactive, for example after a valid drop into the
 * container, and white otherwise.
 */
using UnityEngine.UI;
using UnityEngine;

namespace GARRETRA.MiniGame.Masak
{
    public class FoodIngredientOption : MonoBehaviour
    {
        [SerializeField]
        private FoodIngredient _foodIngredientItem;

        public FoodIngredient FoodIngredientItem
        {
            get 
            { 
                return _foodIngredientItem; 
            }
            set
            {
                _foodIngredientItem.Type = value.Type;
                _foodIngredientItem.EnableGraphicComponent();
                _foodIngredientItem.SetInteractable(true);
            }
        }

        void Update()
        {
            // Polls every frame instead of reacting to SetInteractable, so the tint can lag the
            // state by at most one frame.
            if(_foodIngredientItem.IsInteractable == false)
            {
                GetComponent<Image>().color = new Color(0.65f, 0.65f, 0.65f, 1);
            }
            else
            {
                GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
        }

        private void OnDestroy()
        {
            _foodIngredientItem = null;
        }
    }
}
