// Stand-in for the Spine runtime (Spine, Spine.Unity: skeletal animation): a skeleton of named slots, each on its
// own bone, that sprites can be attached to; the renderer components that hold it; the UI skeleton's tint.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Attachment
    {
        public string Name { get; private set; }

        public Attachment(string name) { Name = name; }
    }

    public class Bone
    {
        public float Rotation { get; set; }
    }

    public class Slot
    {
        public Attachment Attachment { get; set; }
        public Bone Bone { get; private set; }

        internal Slot() { Bone = new Bone(); }
    }

    public class Skeleton
    {
        private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();

        internal Skeleton(IEnumerable<string> slotNames)
        {
            foreach (string name in slotNames) _slots[name] = new Slot();
        }

        /// <summary>The slot of that name, or null when the skeleton has none.</summary>
        public Slot FindSlot(string slotName)
        {
            Slot slot;
            return _slots.TryGetValue(slotName, out slot) ? slot : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>The slot names of the skeleton data asset (engine data: set by the host).</summary>
        [SerializeField] private string[] _slotNames = new string[0];
        private Skeleton _skeleton;

        public Skeleton Skeleton { get { return _skeleton ?? (_skeleton = new Skeleton(_slotNames)); } }
    }

    public class SkeletonAnimation : SkeletonRenderer { }

    public class SkeletonGraphic : MaskableGraphic { }
}

namespace Spine.Unity.Modules
{
    public static class SpriteAttacher
    {
        /// <summary>Puts the sprite, as an attachment named after it, in the slot; a missing slot throws.</summary>
        public static Attachment AttachUnitySprite(this Skeleton skeleton, string slotName, Sprite sprite, string shaderName, bool applyPMA, float rotation = 0)
        {
            var attachment = new Attachment(sprite.name);
            skeleton.FindSlot(slotName).Attachment = attachment;
            return attachment;
        }
    }
}
