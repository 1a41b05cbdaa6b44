/*
 * A serializable wrapper that passes list generation straight to an inspector-assigned
 * ListViewVerticalGenerator, with the index, item object and end flag unchanged.
 */
using System;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    [Serializable]
    public class UIAchievement
    {
        [SerializeField] private ListViewVerticalGenerator _achievementItemView;

        public void GenerateList(int index, GameObject achievementItem, bool isEnd)
        {
            _achievementItemView.GenerateList(index, achievementItem, isEnd);
        }

    }
}
