/*
 * Keeps a shadow under the Player-tagged object. The first LateUpdate finds the player and snaps
 * to its x and y, and every later one places the shadow 0.6 units below it. A Player-tagged object
 * must exist by that first LateUpdate.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.AntarBarang
{
    public class ShadowController : MonoBehaviour
    {
        private GameObject _player;
        private Vector3 _offset;
        private Vector3 _initialOffset;

        private void LateUpdate()
        {
            if (_player == null)
            {
                _player = GameObject.FindGameObjectWithTag("Player");
                transform.position = new Vector3(_player.transform.position.x,
                    _player.transform.position.y,
                    transform.position.z);

                _offset = new Vector3(0f, -0.6f, 0f);
                _initialOffset = _offset;
            }
            else
            {
                _offset = _initialOffset;

                transform.position = _player.transform.position + _offset;
            }
        }

        private void OnDestroy()
        {
            _player = null;
        }
    }
}
