/*
 * Attaches sprites to slots of a Spine skeleton and remembers each by slot name, so at most one
 * item per slot is kept. SetEquip is the single path for attaching, clearing and reloading. Save
 * writes the items to PlayerPrefs under keys indexed by the object's name, and Load replays them
 * through SetEquip.
 */
using System.Collections.Generic;
using GARRETRA.Utility;
using Spine.Unity.Modules;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class CharacterEquipManager : MonoBehaviour, IPlayerPrefable
    {
        [SerializeField]
        private Spine.Unity.SkeletonAnimation _characterSkeletonAnimation;

        public Spine.Unity.SkeletonAnimation SkeletonAnimation
        {
            get
            {
                return _characterSkeletonAnimation;
            }
        }

        public UnityAction OnSetWeaponDone;

        private Dictionary<string, EquipInfo> _equipedItems = new Dictionary<string, EquipInfo>();

        private void OnDestroy()
        {
            _characterSkeletonAnimation = null;
            _equipedItems = null;
        }

        /// <summary>
        /// An empty id or "&lt;None&gt;" clears the slot. If GameManager has no sprite for the id
        /// nothing changes, yet OnSetWeaponDone still fires, as it does in every branch.
        /// </summary>
        public void SetEquip(string slot, string equipId, float rotation)
        {
            if (!string.IsNullOrEmpty(equipId) && equipId != "<None>")
            {
                Sprite sprite = GameManager.Instance.GetEquip(equipId);
                if (sprite != null)
                {
                    AttachWeapon(slot, sprite, rotation);
                }
                if (OnSetWeaponDone != null)
                {
                    OnSetWeaponDone();
                }
            }
            else
            {
                DeattachWeapon(slot);
                if (OnSetWeaponDone != null)
                {
                    OnSetWeaponDone();
                }
            }
        }

        private void DeattachWeapon(string slot)
        {
            _characterSkeletonAnimation.Skeleton.FindSlot(slot).Attachment = null;
            _equipedItems.Remove(slot);
        }

        /// <summary>
        /// The rotation goes to the bone of the slot, so the item turns with that bone.
        /// </summary>
        private void AttachWeapon(string slot, Sprite sprite, float rotation)
        {
            _characterSkeletonAnimation.Skeleton.AttachUnitySprite(slot, sprite, "Spine/Skeleton", true);
            Spine.Slot weaponSlot = _characterSkeletonAnimation.Skeleton.FindSlot(slot);
            weaponSlot.Bone.Rotation = rotation;
            // Overwrites any earlier entry for the same slot.
            _equipedItems[slot] = new EquipInfo { Sprite = sprite, Rotation = rotation };
        }

        public void Save(bool directSave)
        {
            // Indexes follow dictionary enumeration order. The count is written last and bounds
            // Load, so keys left from a larger earlier save are not read.
            int i = 0;
            foreach (var item in _equipedItems)
            {
                PlayerPrefs.SetFloat(PlayerPrefsKey.EquipItemRotation(gameObject.name, i), item.Value.Rotation);
                // Load hands this sprite name back to SetEquip as the equip id, so reloading
                // relies on GetEquip accepting sprite names.
                PlayerPrefs.SetString(PlayerPrefsKey.EquipItemSprite(gameObject.name, i), item.Value.Sprite.name);
                PlayerPrefs.SetString(PlayerPrefsKey.EquipItemSlot(gameObject.name, i), item.Key);
                i++;
            }
            PlayerPrefs.SetInt(PlayerPrefsKey.EquipCount(gameObject.name), _equipedItems.Count);
            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            // When no count is stored, the number of items currently equipped is used instead.
            int count = PlayerPrefs.GetInt(PlayerPrefsKey.EquipCount(gameObject.name), _equipedItems.Count);
            for (int i = 0; i < count; i++)
            {
                string slot = PlayerPrefs.GetString(PlayerPrefsKey.EquipItemSlot(gameObject.name, i));
                string spriteName = PlayerPrefs.GetString(PlayerPrefsKey.EquipItemSprite(gameObject.name, i));
                float rotation = PlayerPrefs.GetFloat(PlayerPrefsKey.EquipItemRotation(gameObject.name, i));
                SetEquip(slot, spriteName, rotation);
            }
        }
    }

    /// <summary>
    /// Holds the sprite and rotation of one equipped slot so Save can write them out.
    /// </summary>
    public class EquipInfo
    {
        private Sprite _sprite;
        private float _rotation;

        public Sprite Sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
    }
}
