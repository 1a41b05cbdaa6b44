/*
 * Serializable holder for one integer id kept in a private serialized field.
 */
using UnityEngine;

namespace GARRETRA
{
    [System.Serializable]
    public class LastLoadedGameData
    {
        [SerializeField] private int _id;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
