/*
 * Integer tag that MiniGame1SlotDropZone compares between a slot and a dropped piece.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
    public class VerseID : MonoBehaviour
    {
        public int Id;
    }
}
