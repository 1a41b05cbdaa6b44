using UnityEngine;

namespace GARRETRA
{
    /// <summary>Shows which mini-game category is chosen: the mark of that category only.</summary>
    public class MiniGameCategoryViewer : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _selectedMarks;

        public void Select(int index)
        {
            for (int i = 0; i < _selectedMarks.Length; i++)
                _selectedMarks[i].SetActive(i == index);
        }
    }
}
