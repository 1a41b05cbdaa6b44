/*
 * Stores a character's display name and a list of icons keyed by id, each with a normal sprite and
 * a grid dialog sprite. Both getters go through one lookup, which falls back to the first icon
 * when no id matches and returns null only for an empty list.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class CharacterProfile : MonoBehaviour
    {
        [SerializeField]
        private IconInfo[] _icons;
        [SerializeField]
        private string _name = string.Empty;

        public IconInfo[] Icons
        {
            get { return _icons; }
            set { _icons = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        void OnDestroy()
        {
            _icons = null;
        }

        public Sprite GetIcon(string name)
        {
            IconInfo icon = GetIconInfo(name);
            if (icon != null)
            {
                return icon.Icon;
            }
            return null;
        }

        /// <summary>
        /// The entry found can still lack a grid sprite, in which case null is returned.
        /// </summary>
        public Sprite GetGridIcon(string name)
        {
            IconInfo icon = GetIconInfo(name);
            if (icon != null)
            {
                return icon.GridDialogIcon;
            }
            return null;
        }

        /// <summary>
        /// Linear search with exact string match; with ids "idle" and "angry", asking for "sad"
        /// returns the "idle" entry.
        /// </summary>
        private IconInfo GetIconInfo(string name)
        {
            for (int i = 0; i < _icons.Length; i++)
            {
                if (_icons[i].Id == name)
                {
                    return _icons[i];
                }
            }
            if (_icons.Length > 0)
            {
                return _icons[0];
            }

            return null;
        }

        /// <summary>
        /// Serializable so the entries can be edited in the inspector as part of the profile.
        /// </summary>
        [System.Serializable]
        public class IconInfo
        {
            [SerializeField]
            private string _id;
            [SerializeField]
            private Sprite _icon;
			[SerializeField]
			private Sprite _gridDialogIcon;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }

            public Sprite Icon
            {
                get { return _icon; }
                set { _icon = value; }
            }

            public Sprite GridDialogIcon
            {
                get { return _gridDialogIcon; }
                set { _gridDialogIcon = value; }
            }
		}
    }
}
