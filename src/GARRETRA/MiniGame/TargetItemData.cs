using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// One picture of a level with the id its placed copies carry.
    /// </summary>
    public class TargetItemData
    {
        private string _id;
        private Sprite _sprite;

        public string Id { get { return _id; } }

        public Sprite Sprite { get { return _sprite; } }

        public void SetTargetData(string id, Sprite sprite)
        {
            _id = id;
            _sprite = sprite;
        }
    }
}
