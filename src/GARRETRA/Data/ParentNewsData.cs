/*
 * Holds one news message for parents: id, type, submit date, message text and an icon URL, all set
 * once by the constructor. The icon texture is not serialized and is assigned afterwards through
 * Icon.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class ParentNewsData
    {
        [UnityEngine.SerializeField] private string _id;
        [UnityEngine.SerializeField] private ParentNewsData.ParentNewsType _type;
        [UnityEngine.SerializeField] private System.DateTime _submitDate;
        private Texture2D _icon;
        [UnityEngine.SerializeField] private string _iconUrl;
        [UnityEngine.SerializeField] private string _message;

        public ParentNewsData(string id, int type, System.DateTime submitDate, string message, string iconUrl)
        {
            _id = id;
            // The int is cast to ParentNewsType without a range check, so 0 gives Semangat, 1
            // gives MisiKhusus, and any other value is kept as an unnamed enum value.
            _type = (ParentNewsData.ParentNewsType)type;
            _submitDate = submitDate;
            _message = message;
            _iconUrl = iconUrl;
        }

        public string Id => _id;

        public ParentNewsData.ParentNewsType Type => _type;

        public System.DateTime SubmitDate => _submitDate;

        public string IconUrl => _iconUrl;

        public Texture2D Icon
        {
            get => _icon;
            set => _icon = value;
        }

        public string Message => _message;

        public enum ParentNewsType
        {
            Semangat,
            MisiKhusus
        }
    }
}
