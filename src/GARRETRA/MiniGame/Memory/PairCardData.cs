/*
 * Holds the two sprites of one matching pair, one for each card. The game detects a match by the
 * cards' shared ID, not by comparing these sprites.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Memory
{
    [System.Serializable]
    public class PairCardData
    {    
        [SerializeField]
        private Sprite _card1;
        [SerializeField]
        private Sprite _card2;

        public Sprite Card1
        {
            get
            {
                return _card1;
            }

            set
            {
                _card1 = value;
            }
        }

        public Sprite Card2
        {
            get
            {
                return _card2;
            }

            set
            {
                _card2 = value;
            }
        }
    }
}
