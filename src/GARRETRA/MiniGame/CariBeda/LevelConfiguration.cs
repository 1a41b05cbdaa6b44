/*
 * Holds per-level data for the round, read once in GameManager.Awake to set the title, background,
 * clean sprite, timer duration, difference count and overlay prefab.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.CariBeda
{
    public class LevelConfiguration : ScriptableObject
    {
        /// <summary>
        /// Round length in seconds, passed to the countdown timer and shown as the initial label.
        /// </summary>
        [SerializeField] protected float duration;
        /// <summary>
        /// Number of differences to find. It sets the question count, how many checklist slots are
        /// active (with parity deciding whether the last slot is dropped) and the points per find.
        /// </summary>
        [SerializeField] protected int differenceCount;

        [SerializeField] protected string title;
        /// <summary>
        /// Optional; when null, the scene's background sprite is kept.
        /// </summary>
        [SerializeField] protected Sprite background;

        [SerializeField] protected Sprite targetImage;
        /// <summary>
        /// Used as the base sprite for both images, so the two halves differ only by overlay
        /// visibility.
        /// </summary>
        [SerializeField] protected Sprite cleanImage;

        /// <summary>
        /// Its direct children are the candidate differences, each expected to have a HiddenObject
        /// with a unique Id; there should be at least differenceCount of them.
        /// </summary>
        [SerializeField] protected GameObject cleanHiddenObjectPrefab;

        public GameObject CleanHiddenObjectPrefab
        {
            get
            {
                return cleanHiddenObjectPrefab;
            }
        }

        public Sprite TargetImage
        {
            get
            {
                return targetImage;
            }
        }

        public Sprite CleanImage
        {
            get
            {
                return cleanImage;
            }
        }

        public Sprite Background
        {
            get
            {
                return background;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public float Duration
        {
            get
            {
                return duration;
            }
        }

        public int DifferenceCount
        {
            get
            {
                return differenceCount;
            }
        }
    }
}
