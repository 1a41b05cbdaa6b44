using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// The picture shown when a goal of the given type is delivered.
    /// </summary>
    [System.Serializable]
    public class GoalPopup
    {
        [SerializeField]
        private string _type;
        [SerializeField]
        private Sprite _sprite;

        public string Type { get { return _type; } }
        public Sprite Sprite { get { return _sprite; } }
    }
}
