/*
 * Serializable layout data for one answer row: the row's root rect and its columns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian 
{
    [Serializable]
    public class RowAnswer
    {
        [SerializeField] private Rect _rootRectData = new Rect(0, 0, 0, 0);

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        [SerializeField] private List<ColumnAnswer> _columnAnswerList = new List<ColumnAnswer>();

        public Rect RootRectData { get => _rootRectData; set => _rootRectData = value; }

        public List<ColumnAnswer> ColumnAnswerList { get => _columnAnswerList; set => _columnAnswerList = value; }
    }
}
