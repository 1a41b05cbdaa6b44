/*
 * Describes one level as an asset: the duration given to the timer, how many letters are asked,
 * the background sprite and the pool of letters. QuestionCount must not exceed the pool, since the
 * game copies that many shuffled letters.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakHuruf {
    public class LevelConfiguration : ScriptableObject {
        [SerializeField]
        protected float duration;

        [SerializeField]
        protected int jumlahPertanyaan;

        [SerializeField]
        protected Sprite background;

        [SerializeField]
        protected Huruf[] questions;

        public Huruf[] Questions {
            get {
                return questions;
            }
        }

        public Sprite Background {
            get {
                return background;
            }
        }

        public float Duration {
            get {
                return duration;
            }
        }

        public int QuestionCount {
            get {
                return jumlahPertanyaan;
            }
        }
    }
}
