using DG.Tweening;
using UnityEngine;

/// <summary>
/// Basic tween examples: moves two cubes back and forth forever.
/// </summary>
public class Basics : MonoBehaviour
{
    /// <summary>
    /// Both cubes are moved by shortcut tweens set up in Start.
    /// </summary>
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        // Setup
        const bool recycleAllByDefault = false;
        // Recycling off means finished tweens are discarded rather than pooled for reuse.
        const bool useSafeMode = true; // Prevents most errors caused by targets destroyed while tweening.
        const LogBehaviour  logBehaviour = LogBehaviour.ErrorsOnly;
        // Init
        DOTween.Init(
            recycleAllByDefault,
            useSafeMode,
            logBehaviour
        );

        // #########################
        // ### MOVE WITH TWEENER ###
        // #########################
        //
        // Shortcut extension on the Transform itself.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
             .SetRelative()
             .SetLoops(-1, LoopType.Yoyo);

        // ######################
        // ### MOVE WITH TWEEN ##
        // ######################
        //
        // Notice that the returned Tween objects don't need to be stored anywhere, *unless*
        // you need to. They will in any case be automatically destroyed by DOTween when killed or
        // when they are set to autoKill and complete (default behaviour).
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1)
               .SetRelative()
               .SetLoops(-1, LoopType.Yoyo);
    }
}
