using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2 {
/// <summary>
/// The plate in front of the character; a food the character eats is put on it.
/// </summary>
public class FoodDropZone : MonoBehaviour {
    public void PlaceFoodOnPlate(Food food)
    {
        food.transform.SetParent(transform, false);
        food.transform.localPosition = Vector3.zero;
    }
}
}
