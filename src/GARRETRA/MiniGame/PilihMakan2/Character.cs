/*
 * Holds one character's inspector-set data as a ScriptableObject asset: an id, a sprite, a
 * picky-eater flag and an array of preferred FoodData, all exposed read-only.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2 {
[System.Serializable]
public class Character : ScriptableObject {
    [SerializeField]
    string _id;
    [SerializeField]
    Sprite _characterSprite;
    [SerializeField]
    bool _isPickyEater;
    [SerializeField]
    FoodData[] _preferredFoods;

    public string Id { get { return _id; } }
    public Sprite CharacterSprite { get { return _characterSprite; } }
    public bool IsPicky { get { return _isPickyEater; } }
    public FoodData[] PreferredFoods { get { return _preferredFoods; } }
}
}
