/*
 * Shows the local machine's IP address through the legacy Network API. Pressing OK destroys the
 * whole screen object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.UI
{
    public class ServerStartScreen : MonoBehaviour
    {
        public Text IpText;
        public Button OkButton;

        private void Start()
        {
            IpText.text = UnityEngine.Network.player.ipAddress;
            OkButton.onClick.AddListener(() => Destroy(gameObject));
        }
    }
}
