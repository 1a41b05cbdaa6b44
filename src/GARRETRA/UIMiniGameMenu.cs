using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The mini-game menu popup: a slider of categories over the list of mini-games. It destroys itself
    /// when closed.
    /// </summary>
    public class UIMiniGameMenu : UIListPopup
    {
        [SerializeField]
        private LoopItemSlider _miniGameItemSlider;
        [SerializeField]
        private MiniGameCategoryViewer _miniGameCategoryViewer;

        public LoopItemSlider MiniGameItemSlider { get { return _miniGameItemSlider; } }
        public MiniGameCategoryViewer MiniGameCategoryViewer { get { return _miniGameCategoryViewer; } }

        /// <summary>Plays the animation of a chosen mini-game (the animator's "Select" trigger).</summary>
        public void PlaySelectAnimation()
        {
            GetComponent<Animator>().SetTrigger("Select");
        }
    }
}
