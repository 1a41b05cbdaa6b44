/*
 * Renders the attached camera into an off-screen texture the size of the screen and, when asked,
 * copies one frame into a Texture2D that is handed to a callback. SaveImage arms a flag and makes
 * the render texture active. The next OnPostRender then reads that texture and raises
 * OnTexture2DCreated. It passes null to the callback if reading fails. IsShowGui is false between
 * the request and the capture, so GUI drawn by other components can stay out of the shot.
 */
using UnityEngine;
using UnityEngine.Events;


namespace GARRETRA.ColoringAR
{
    [RequireComponent(typeof(Camera))]
    public class Capturer : MonoBehaviour
    {
        private Texture2D capturedTex;
        private bool isShowGui = true;
        private byte[] capturedBytes;
        private RenderTexture _renderTexture;
        private Camera _camera;
        private bool _grabRenderer;
        public byte[] CapturedBytes
        {
            get { return capturedBytes; }
        }

        public bool IsShowGui
        {
            get { return isShowGui; }
        }

        public UnityAction<Texture2D> OnTexture2DCreated;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            // Uses a 16-bit depth buffer. Because the camera now targets this texture, it no
            // longer draws to the screen.
            _renderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
            _renderTexture.Create();
            _camera.targetTexture = _renderTexture;
        }

        private void OnPostRender()
        {
            if (_grabRenderer)
            {
                try
                {
                    // The flag is cleared first, so each SaveImage call yields exactly one capture
                    // attempt, even when that attempt throws.
                    _grabRenderer = false;
                    capturedTex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
                    // ReadPixels copies from the currently active render texture, which SaveImage
                    // set.
                    capturedTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                    capturedTex.Apply();
                    isShowGui = true;

                    if (OnTexture2DCreated != null)
                        OnTexture2DCreated.Invoke(capturedTex);
                }
                catch
                {
                    if (OnTexture2DCreated != null)
                        OnTexture2DCreated.Invoke(null);
                }
            }
        }

        private void OnDestroy()
        {
            capturedTex = null;
        }

        public void SaveImage()
        {
            isShowGui = false;
            _grabRenderer = true;
            // Must run before the camera's next render so the post-render read takes its pixels
            // from this camera's output.
            RenderTexture.active = _renderTexture;
        }
    }
}
