/*
 * Holds the scene references for an episode map screen: the close and next-season buttons, the
 * episode items, and the holders for lines and tiles. It exposes them through read-only properties
 * and lets callers assign the two button actions. It also keeps a dictionary from EpisodeData to
 * UIEpisodeItem that this class never fills; callers add and look up entries through
 * UIEpisodeDict.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Data;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIEpisodeWorld : MonoBehaviour
    {
        [SerializeField]
        private Button _closeUIBtn;
        [SerializeField]
        private Button _nextSeasonBtn;
        [SerializeField]
        private UIEpisodeItem[] _UIEpisodeItems;
        [SerializeField]
        private RectTransform _linesHolder;
        [SerializeField]
        private RectTransform _tilesHolder;

        /// <summary>
        /// Created along with the component, so it is empty but not null until OnDestroy clears it.
        /// </summary>
        private Dictionary<EpisodeData, UIEpisodeItem> _UIEpisodeDict = new Dictionary<EpisodeData, UIEpisodeItem>();

        public UIEpisodeItem[] UIEpisodeItems { get { return _UIEpisodeItems; } }
        public Button CloseUIBtn { get { return _closeUIBtn; } }
        public Button NextSeasonButton { get { return _nextSeasonBtn; } }
        public RectTransform LinesHolder { get { return _linesHolder; } }
        public RectTransform TilesHolder { get { return _tilesHolder; } }
        public Dictionary<EpisodeData, UIEpisodeItem> UIEpisodeDict { get { return _UIEpisodeDict; } }

        private void OnDestroy()
        {
            _closeUIBtn = null;
            _nextSeasonBtn = null;
            _UIEpisodeItems = null;
            _linesHolder = null;
            _tilesHolder = null;
            _UIEpisodeDict = null;
        }

        public void SetCloseUIButton(UnityAction Action)
        {
            UIUtility.SetButtonAction(_closeUIBtn, Action);
        }

        public void SetNextSeasonButton(UnityAction Action)
        {
            UIUtility.SetButtonAction(_nextSeasonBtn, Action);
        }
    }
}
