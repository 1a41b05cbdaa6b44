using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// A picture placed on the board that the player can tap; its id tells whether it is the one sought.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Animator))]
    public class TargetItem : MonoBehaviour
    {
        private string _id;
        private Animator _anim;

        public string Id { get { return _id; } }

        public Animator Anim { get { return _anim; } }

        private void Awake()
        {
            _anim = GetComponent<Animator>();
        }

        private void OnDestroy()
        {
            _anim = null;
        }

        public void SetTargetItem(string id, Sprite sprite)
        {
            _id = id;
            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }
}
