using UnityEngine;

namespace GARRETRA.MiniGame.PenglihatanSuper
{
    /// <summary>
    /// Per-level data read once by GameManager in Awake: the board's background and the pictures
    /// placed on it each wave, one of which is the target.
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField] private Sprite _background;
        [SerializeField] private Sprite[] _items;

        public Sprite Background { get { return _background; } }
        public Sprite[] Items { get { return _items; } }
    }
}
