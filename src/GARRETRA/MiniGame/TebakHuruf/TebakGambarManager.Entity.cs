/*
 * Stores one letter as an asset: its name, used in the prompt and to tell letters apart in the
 * answer list, its button sprite, and the sound played after a correct pick.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakHuruf {
    public class Huruf : ScriptableObject {

        [SerializeField]
        protected string hurufName;

        [SerializeField]
        protected Sprite hurufSprite;

        [SerializeField]
        protected AudioDetail hurufSound;

        public string HurufName {
            get {
                return hurufName;
            }
        }

        public Sprite HurufSprite {
            get {
                return hurufSprite;
            }
        }

        public AudioDetail HurufSound {
            get {
                return hurufSound;
            }
        }
    }
}
