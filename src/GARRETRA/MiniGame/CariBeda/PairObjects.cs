/*
 * Keeps the two copies of every overlay object, with left for the target image and right for the
 * game image, and finds them by Id. GameManager fills both arrays in Awake, reads positions for
 * placing markers and disables a pair after a correct tap. All lookups are linear scans that stop
 * at the first matching Id.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.CariBeda
{
    public class PairObjects : MonoBehaviour
    {
        /// <summary>
        /// Filled in GameManager.Awake with the target-side clones; any inspector value is
        /// overwritten.
        /// </summary>
        [SerializeField] private HiddenObject[] _leftObject;
        [SerializeField] private HiddenObject[] _rightObject;

        public HiddenObject[] LeftObject
        {
            get
            {
                return _leftObject;
            }

            set
            {
                _leftObject = value;
            }
        }

        public HiddenObject[] RightObject
        {
            get
            {
                return _rightObject;
            }

            set
            {
                _rightObject = value;
            }
        }

        /// <summary>
        /// Turns off only the colliders, leaving both copies visible, so a found difference stays
        /// on screen but can no longer be tapped. An Id with no match on a side changes nothing
        /// there.
        /// </summary>
        public void DisableObject(string id)
        {
            for (int i = 0; i < _leftObject.Length; i++)
            {
                if(_leftObject[i].Id == id)
                {
                    _leftObject[i].DisableCollider();

                    break;
                }
            }

            for (int i = 0; i < _rightObject.Length; i++)
            {
                if (_rightObject[i].Id == id)
                {
                    _rightObject[i].DisableCollider();

                    break;
                }
            }
        }
        
        /// <summary>
        /// Drops the array references so the destroyed component does not keep the overlay objects
        /// reachable.
        /// </summary>
        private void OnDestroy()
        {
            _leftObject = null;
            _rightObject = null;
        }

        /// <summary>
        /// Works by array index rather than Id and affects only the game-side copy's renderer.
        /// </summary>
        public void HideObject(int idx)
        {
            _rightObject[idx].gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// Returns the world position of the first left-side object with this Id, used to place a
        /// marker, or Vector3.zero when no object matches.
        /// </summary>
        public Vector3 GetLeftObjectPosition(string id)
        {
            for (int i = 0; i < _leftObject.Length; i++)
            {
                if(_leftObject[i].Id == id)
                {
                    return _leftObject[i].transform.position;
                }
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Same lookup on the game-side array, also returning Vector3.zero when the Id is not
        /// found.
        /// </summary>
        public Vector3 GetRightObjectPosition(string id)
        {
            for (int i = 0; i < _rightObject.Length; i++)
            {
                if (_rightObject[i].Id == id)
                {
                    return _rightObject[i].transform.position;
                }
            }

            return Vector3.zero;
        }
    }
}
