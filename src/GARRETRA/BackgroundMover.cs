/*
 * Scrolls a row of background sprites left at a constant speed and keeps the loop going by moving
 * the leftmost sprite to the far end. The sprites are expected to be laid side by side with equal
 * widths, starting near x = 0. One index tracks which sprite will be recycled next, and it cycles
 * through the array in order.
 */
using UnityEngine;

namespace GARRETRA
{
    public class BackgroundMover : MonoBehaviour
    {
        [SerializeField]
        Transform _reference;
        [SerializeField]
        SpriteRenderer[] _bgList;
        [SerializeField]
        float _speed = 1f;

        float _cameraWidth;

        float _backgroundWidth;

        /// <summary>
        /// Index of the sprite that is furthest left; it wraps back to 0 after the last one.
        /// </summary>
        int _currentBgViewIndex;

        private void Start()
        {
            // All sprites are treated as the width of the first.
            _backgroundWidth = _bgList[0].bounds.size.x;
        }

        private void Update()
        {
            foreach (var bg in _bgList)
            {
                bg.transform.Translate(Vector3.left * Time.deltaTime * _speed);
            }
            var pos = _bgList[_currentBgViewIndex].transform.position;

            // Recenter background for optimization instead of creating new instance
            if (Mathf.Abs(pos.x) >= _backgroundWidth)
            {
                float offset = Mathf.Abs(Mathf.Abs(pos.x) - _backgroundWidth);
                _bgList[_currentBgViewIndex].transform.position = new Vector3((_bgList.Length - 1) * _backgroundWidth - offset,
                    _bgList[0].transform.position.y, _bgList[0].transform.position.z);
                _currentBgViewIndex++;
                _currentBgViewIndex %= _bgList.Length;
            }
        }

        private void OnDestroy()
        {
            _reference = null;
            _bgList = null;
        }
    }
}
