/*
 * Stores one memory level as a ScriptableObject asset: the card back and flip sprites, the
 * matching pairs, the number of pairs dealt per stage, and the round length. The memory game
 * manager reads it through GameData, or falls back to its own default asset when GameData holds
 * none.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Memory
{
    [System.Serializable]
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField]
        private Sprite _cardBackSprite;
        [SerializeField]
        private Sprite _flipSprite;
        [SerializeField]
        private PairCardData[] _pairCardsData;
        [SerializeField]
        private int[] _pairNumberPerStageList;
        /// <summary>
        /// Round length in seconds; the manager hands it to the timer and shows it before play.
        /// </summary>
        [SerializeField]
        private float _duration = 60;

        public PairCardData[] PairCardsData
        {
            get { return _pairCardsData; }
            set { _pairCardsData = value; }
        }

        public Sprite CardBackSprite
        {
            get { return _cardBackSprite; }
            set { _cardBackSprite = value; }
        }

        public Sprite FlipSprite
        {
            get { return _flipSprite; }
            set { _flipSprite = value; }
        }

        public int[] PairNumberPerStageList
        {
            get { return _pairNumberPerStageList; }
            set { _pairNumberPerStageList = value; }
        }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }
    }
}
