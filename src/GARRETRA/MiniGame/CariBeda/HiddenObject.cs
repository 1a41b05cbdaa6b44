/*
 * Marks one overlay sprite in a difference pair and toggles its visibility and tap detection
 * separately. The RequireComponent attributes make the GetComponent calls find a SpriteRenderer
 * and a Collider2D.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.CariBeda
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Collider2D))]
    public class HiddenObject : MonoBehaviour
    {
        /// <summary>
        /// Matching key between the target-side clone and the game-side original; GameManager and
        /// PairObjects compare it with string equality.
        /// </summary>
        [SerializeField] private string _id;

        public string Id
        {
            get
            {
                return _id;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Hiding only turns off rendering; the collider keeps its own state, so a hidden
        /// difference can still be tapped.
        /// </summary>
        public void HideObject()
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }

        public void ShowObject()
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }

        public void DisableCollider()
        {
            GetComponent<Collider2D>().enabled = false;
        }

        public void EnableCollider()
        {
            GetComponent<Collider2D>().enabled = true;
        }
    }
}
