using System;
using UnityEngine;

namespace LansaRen.Networking.REST
{
    /// <summary>What the app itself holds of a comic that ships with it: its icon.</summary>
    [Serializable]
    public class MarketingComicData
    {
        [SerializeField]
        private Sprite _icon;

        public Sprite Icon { get { return _icon; } }
    }
}
