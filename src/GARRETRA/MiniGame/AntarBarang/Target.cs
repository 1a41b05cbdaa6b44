/*
 * Marks a delivery spot. The first Player contact hides its silhouette, reports its type to
 * GameManager.AddGoalItem and plays its sound; it also disables its collider and clears its tag,
 * so the same item cannot count twice.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.AntarBarang
{
    public class Target : MonoBehaviour
    {
        /// <summary>
        /// Compared without regard to case against the configured popup types to choose the popup
        /// sprite.
        /// </summary>
        [SerializeField] private string _type = default;
        [SerializeField] private GameObject _silhouette = default;
        [SerializeField] private AudioDetail _onKirimSFX = default;

        private void OnDestroy()
        {
            _silhouette = null;
            _onKirimSFX = null;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                _silhouette.SetActive(false);
                GameManager.Instance.AddGoalItem(_type);
                GetComponent<Collider2D>().enabled = false;
                gameObject.tag = "Untagged";
                com.kleberswf.lib.core.Singleton<AudioManager>.Instance.PlaySFX(_onKirimSFX, false);
            }
        }
    }
}
