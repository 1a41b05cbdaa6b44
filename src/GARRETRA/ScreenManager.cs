/*
 * Static helpers for screen orientation and orthographic camera size. The first orientation change
 * captures the screen size once. It then stores CameraAspect as the width-to-height ratio the
 * screen will have in the requested orientation. ScaleViewMatchWidthHeight uses that cached aspect
 * to decide whether a camera fits a given width or a given height.
 */
using UnityEngine;

namespace GARRETRA
{
    public class ScreenManager
    {
        private static bool _isLandspace;
        private static float _cameraAspect;

        /// <summary>
        /// -1 marks the size as not yet captured. CheckAspectRatio reads Screen only while both
        /// values are -1, so later rotations never change the stored size.
        /// </summary>
        private static int _screenWidth = -1;
        private static int _screenHeight = -1;

        public static float CameraAspect { get { return _cameraAspect; } set { _cameraAspect = value; } }

        #region Public Methods
        public static void ChangeScreenToLandscape()
        {
            CheckAspectRatio();
            if (_isLandspace)
            {
                // Puts the longer side over the shorter one: a screen first seen as 720 by 1280
                // gives 1280 / 720, about 1.78.
                _cameraAspect = (float)_screenWidth / (float)_screenHeight;
            }
            else
            {
                _cameraAspect = (float)_screenHeight / (float)_screenWidth;
            }

            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        public static void ChangeScreenToPortrait()
        {
            CheckAspectRatio();
            if (_isLandspace)
            {
                _cameraAspect = (float)_screenHeight / (float)_screenWidth;
            }
            else
            {
                _cameraAspect = (float)_screenWidth / (float)_screenHeight;
            }

            Screen.orientation = ScreenOrientation.Portrait;
        }

        public static void CheckAspectRatio()
        {
            if(_screenWidth == -1 && _screenHeight == -1)
            {
                _screenWidth = Screen.width;
                _screenHeight = Screen.height;
                _isLandspace = (_screenWidth >= _screenHeight);
            }
        }

        public static void ScaleViewMatchWidth(Camera camera, float width)
        {
            // Orthographic size is half the visible height, so dividing by twice the camera's
            // aspect makes the visible width equal to width.
            camera.orthographicSize = width / (camera.aspect * 2);
        }

        public static void ScaleViewMatchHeight(Camera camera, float height)
        {
            camera.orthographicSize = height / 2;
        }

        public static void ScaleViewMatchWidthHeight(Camera camera, float width, float height)
        {
            float maxHeight = height / 2;
            float maxWidth = _cameraAspect * maxHeight * 2;

            // maxWidth is how wide the view would be when fitting height with the cached aspect.
            // Height 10 with aspect 1.78 gives 17.8, so a width of 20 goes to height matching and
            // size 5.
            if (maxWidth > width)
            {
                ScaleViewMatchWidth(camera, width);
            }
            else
            {
                ScaleViewMatchHeight(camera, height);
            }
        }
        #endregion
    }
}
