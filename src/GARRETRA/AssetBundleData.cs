/*
 * Describes an asset bundle by name, version and last-used time as a Unity-serializable value
 * type. It also wraps a name-keyed dictionary of these records in a serializable class. Because it
 * is a struct, each record is copied on assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA
{
    [Serializable]
    public struct AssetBundleData
    {
        [SerializeField] string _name;

        [SerializeField] int _version;

        [SerializeField] long _lastUsedTime;

        public AssetBundleData(string name, int version)
        {
            this._name = name;

            this._version = version;

            // New records start with a last-used time of zero until a caller sets it.
            this._lastUsedTime = 0;
        }

        public string Name { get => _name; set => _name = value; }
        public int Version { get => _version; set => _version = value; }
        public long LastUsedTime { get => _lastUsedTime; set => _lastUsedTime = value; }
    }

    [Serializable]
    public class AssetBundleLocalStorageDictionary
    {
        [SerializeField] Dictionary<string, AssetBundleData> _dictionary = new Dictionary<string, AssetBundleData>();

        public Dictionary<string, AssetBundleData> Dictionary { get => _dictionary; set => _dictionary = value; }
    }
}
