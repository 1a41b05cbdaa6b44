/*
 * Serializable data for one verse piece: its sprite, its audio, the rects for its drop zone and
 * its image, and an image scale. Both rects start at zero and the scale starts at one.
 */
using System;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian 
{
    [Serializable]
    public class PieceOfVerse
    {
        [SerializeField] private Sprite _verseSprite;
        [SerializeField] private AudioDetail _verseAudio;

        [SerializeField] private Rect _dropZoneRectData = new Rect(0, 0, 0, 0);
        [SerializeField] private Rect _verseRectData = new Rect(0, 0, 0, 0);

        [SerializeField] private Vector3 _imageScale = new Vector3(1, 1, 1);

        public Sprite VerseSprite { get => _verseSprite; set => _verseSprite = value; }

        public AudioDetail VerseAudio { get => _verseAudio; set => _verseAudio = value; }

        /// <summary>
        /// RectData reads and writes the drop zone rect, not the verse rect.
        /// </summary>
        public Rect RectData { get => _dropZoneRectData; set => _dropZoneRectData = value; }

        public Rect VerseRectData { get => _verseRectData; set => _verseRectData = value; }

        public Vector3 ImageScale { get => _imageScale; set => _imageScale = value; }
    }
}
