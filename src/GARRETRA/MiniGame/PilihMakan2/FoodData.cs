/*
 * Holds one food's inspector-set id, sprite and FoodType as a read-only ScriptableObject asset.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2 {
[System.Serializable]
public class FoodData : ScriptableObject {
    [SerializeField]
    string _id;
    [SerializeField]
    Sprite _sprite;
    [SerializeField]
    FoodType _foodType;

    public string Id { get { return _id; } }
    public Sprite Sprite { get { return _sprite; } }
    public FoodType FoodType { get { return _foodType; } }
}
}
