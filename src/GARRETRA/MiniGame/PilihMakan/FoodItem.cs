using System.Collections;
using System.Collections.Generic;
using GARRETRA.MiniGame.Masak;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.PilihMakan {
/// <summary>
/// A food of the feeding game. Dropped on the plate, a food the character wants is counted, and a
/// copy of it stays on the plate until the stage is cleared; any other drop only sends it back.
/// </summary>
public class FoodItem : FoodIngredient {
    private static List<FoodItem> _plateItems = new List<FoodItem>();

    /// <summary>
    /// Starts the round with an empty plate.
    /// </summary>
    public static void ReplacePlate()
    {
        _plateItems = new List<FoodItem>();
    }

    /// <summary>
    /// The foods on the plate vanish one after the other, 0.2 s apart, and are then removed.
    /// </summary>
    public static IEnumerator ClearPlate()
    {
        List<FoodItem> items = _plateItems;
        _plateItems = new List<FoodItem>();

        foreach (FoodItem item in items)
        {
            item.PlayVanishingAnim();
            yield return new WaitForSeconds(0.2f);
        }

        foreach (FoodItem item in items)
        {
            Destroy(item.gameObject);
        }
    }

    protected override void ProccessOnEndDrag(PointerEventData eventData)
    {
        PilihMakanGameManager manager = PilihMakanGameManager.Instance;

        if (eventData.pointerEnter != null && eventData.pointerEnter.name == manager.Plate.name)
        {
            if (manager.CheckFoodIngredientValidity(this))
            {
                FoodItem onPlate = Instantiate(this, manager.Plate.transform);
                onPlate.SetInteractable(false);
                _plateItems.Add(onPlate);

                manager.Success();
                SetInteractable(false);
            }
        }

        transform.SetParent(MyOldParent);
        transform.SetSiblingIndex(OldSiblingIndex);
        transform.localPosition = OldPosition;
    }
}
}
