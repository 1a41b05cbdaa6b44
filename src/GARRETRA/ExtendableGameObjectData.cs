/*
 * ScriptableObject asset that stores an array of GameObject references, readable and replaceable
 * through ExtendableGameObjects.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA {
    public class ExtendableGameObjectData : ScriptableObject {

        [SerializeField] GameObject[] _extendableGameObjects;

        public GameObject[] ExtendableGameObjects {
            get { return _extendableGameObjects; }
            set { _extendableGameObjects = value; }
        }

    }

}
