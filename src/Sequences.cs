using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sequence example: move, rotate and scale the target, looping as a yoyo.
/// </summary>
public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        // Sequence: MOVE + ROTATE + SCALE
        Sequence mySequence = DOTween.Sequence();
        // Duration(true) is evaluated once the calls before Insert have run: move Y 1s, joined
        // rotate, then scale 1s gives 2s.
        mySequence.Append(target.DOMoveY(2, 1)) // Move on Y to 2 in 1 second
            .Join(target.DORotate(new Vector3(0, 135, 0), 1)) // At the same time rotate to 135
            .Append(target.DOScaleY(0.2f, 1)) // Append a scale in which I squash it on Y
                                              // Also move on X, inserted at the start of the sequence
                                              // and lasting for the whole sequence.
            .Insert(0, target.DOMoveX(4, mySequence.Duration(true)).SetRelative()); // The call duration includes loops
        // Set after Insert, so the X move stays at 2s.
        mySequence.SetLoops(4, LoopType.Yoyo); // Run 4 times, using a yoyo style
    }
}
