/*
 * Assigns a sorting layer name and order to one particle system's renderer in Start.
 * ExecuteInEditMode makes Start run in the editor too, so the order also applies while editing.
 */
using UnityEngine;

namespace MatchThree.Hijaiyah1
{
    [ExecuteInEditMode]
    public class SortOrderManager : MonoBehaviour {

        [SerializeField]
        private string _layer;

        [SerializeField]
        private int _sortOrder;

        [SerializeField]
        private ParticleSystem _particle;

        

        // Use this for initialization
        void Start () {
            _particle.GetComponent<Renderer>().sortingLayerName = _layer;
            _particle.GetComponent<Renderer>().sortingOrder = _sortOrder;
        }
	
        private void OnDestroy()
        {
            _particle = null;
        }
    }
}
