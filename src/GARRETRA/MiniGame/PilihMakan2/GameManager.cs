using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.PilihMakan2 {
/// <summary>
/// Feeds one character: a food dropped on its plate is eaten when the character likes it. A picky
/// character eats only its preferred foods; any other eats every food of the kinds it prefers.
/// </summary>
public class GameManager : MonoBehaviour {
    [SerializeField]
    Character _character;
    [SerializeField]
    GameObject _plate;
    [SerializeField]
    Image _characterImage;
    [SerializeField]
    AudioDetail _eatSFX;
    [SerializeField]
    AudioDetail _refuseSFX;

    static GameManager _instance;
    public static GameManager Instance { get { return _instance; } }

    public DragState DragState { get; set; }
    public string PlateName { get { return _plate.name; } }

    void Awake()
    {
        _instance = this;
        DragState = DragState.Idle;
        _characterImage.sprite = _character.CharacterSprite;
    }

    void OnDestroy()
    {
        _character = null;
        _plate = null;
        _characterImage = null;
        _instance = null;
    }

    public bool IsCorrect(Food food)
    {
        foreach (FoodData preferred in _character.PreferredFoods)
        {
            if (preferred.Id == food.Id || (!_character.IsPicky && preferred.FoodType == food.FoodType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A food on the plate is eaten; a refused one has already gone back to its place.
    /// </summary>
    public void OnFoodDropped(Food food)
    {
        if (IsCorrect(food))
        {
            food.DestroyFood();
            com.kleberswf.lib.core.Singleton<AudioManager>.Instance.PlaySFX(_eatSFX, false);
        }
        else
        {
            com.kleberswf.lib.core.Singleton<AudioManager>.Instance.PlaySFX(_refuseSFX, false);
        }
    }
}
}
