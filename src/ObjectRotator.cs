/*
 * Turns this transform around its local forward axis as the first touch drags horizontally, while
 * RotatedObject is active and AllowRotation is true. Press, hold and release are detected through
 * mouse button 0, and positions are read from touch 0. Whenever RotatedObject is inactive, the
 * rotation snaps back to the angles captured in Awake.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    private bool dragRotate = false;
    private Vector3 startTouchedPos;
    private Vector3 lastTouchedPos;
    /// <summary>
    /// Overwritten in Awake with the starting local angles, so any value set in the inspector is
    /// replaced.
    /// </summary>
    [SerializeField] private Vector3 defaultEuler;
    public GameObject RotatedObject;
    public bool AllowRotation = true;

    private void Awake()
    {
        defaultEuler = this.transform.localEulerAngles;
    }

    void Update()
    {
        if (RotatedObject.activeSelf)
        {
            if (AllowRotation)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    this.dragRotate = true;
                    this.startTouchedPos = Input.GetTouch(0).position;
                    this.lastTouchedPos = this.startTouchedPos;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    this.lastTouchedPos = Input.GetTouch(0).position;
                    this.dragRotate = false;
                }
                if (Input.GetMouseButton(0))
                {
                    if (this.dragRotate)
                    {
                        var deltaX = lastTouchedPos.x - Input.GetTouch(0).position.x;
                        // The angle is deltaX / 180 * 20000 / Screen.width. A 90-pixel leftward
                        // move on a 1000-pixel-wide screen gives 90 / 180 * 20000 / 1000 = 10
                        // degrees. A drag across the full width gives about 111 degrees on any
                        // screen size.
                        this.transform.Rotate(Vector3.forward, (deltaX / 180.0f) * 20000.0f / Screen.width);
                    }

                    // Updated every held frame, so each frame rotates only by the movement since
                    // the previous frame.
                    this.lastTouchedPos = Input.GetTouch(0).position;
                }
            }
        }
        else
        {
            ResetPosition();
        }
    }

    [ContextMenu("TEST")]
    public void ResetPosition()
    {
        this.transform.localEulerAngles = defaultEuler;
    }
}
