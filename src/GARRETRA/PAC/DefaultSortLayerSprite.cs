/*
 * On Start moves the assigned sprite renderer to the "Default" sorting layer at order 0; without a
 * renderer it does nothing.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class DefaultSortLayerSprite : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        void Start()
        {
            if(_spriteRenderer != null)
            {
                _spriteRenderer.sortingLayerName = "Default";
                _spriteRenderer.sortingOrder = 0;
            }
        }

        void OnDestroy()
        {
            _spriteRenderer = null;
        }
    }
}
