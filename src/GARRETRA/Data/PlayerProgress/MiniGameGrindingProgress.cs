/*
 * Records repeated play of one mini game: its id, accumulated grinding stars, a play counter and a
 * last play date. It maps the star total to a tier from 0 to 4.
 */
using UnityEngine;

namespace GARRETRA.Data.PlayerProgress
{
    [System.Serializable]
    public class MiniGameGrindingProgress
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private int _grindingStar;
        [SerializeField] private int _grindingCounter;
        [SerializeField] private System.DateTime _lastGrindingDate;

        public MiniGameGrindingProgress()
        {
            
        }

        public MiniGameGrindingProgress(string mongoId, int grindingStar, int grindingCounter, System.DateTime lastGrindingDate)
        {
            _mongoId = mongoId;
            _grindingStar = grindingStar;
            _grindingCounter = grindingCounter;
            _lastGrindingDate = lastGrindingDate;
        }

        public int GrindingCounter
        {
            get => _grindingCounter;
            set => _grindingCounter = value;
        }

        public string MongoId
        {
            get => _mongoId;
            set => _mongoId = value;
        }

        public byte StarState
        {
            get
            {
                // The top tier uses Constants.MaxMiniGameGrindingStar and is checked first, so it
                // wins over the fixed tiers below. The other tiers use fixed limits, provided the
                // total is below that maximum: 30 to 59 gives 1, 60 to 99 gives 2, and 100 and up
                // gives 3. For example, 75 gives 2.
                if (_grindingStar >= Constants.MaxMiniGameGrindingStar)
                {
                    return 4;
                }
                else if (_grindingStar >= 100)
                {
                    return 3;
                }
                else if (_grindingStar >= 60)
                {
                    return 2;
                }
                else if (_grindingStar >= 30)
                {
                    return 1;
                }

                return 0;
            }
        }

        public int GrindingStar
        {
            get => _grindingStar;
            set => _grindingStar = value;
        }
    }
}
