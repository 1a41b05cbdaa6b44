using System;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian 
{
    /// <summary>
    /// One column of a row: the piece of the prayer that belongs in it.
    /// </summary>
    [Serializable]
    public class ColumnAnswer
    {
        [SerializeField] private PieceOfVerse _pieceOfVerse = new PieceOfVerse();

        public PieceOfVerse PieceOfVerse { get => _pieceOfVerse; set => _pieceOfVerse = value; }
    }
}
