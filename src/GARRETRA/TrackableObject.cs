/*
 * Holds the revealable 3D model for a target: the renderer root whose materials receive the
 * captured texture, and the two pivot transforms that swipe input rotates. Reset collects the
 * materials and zeroes both pivots. Materials stays null until Reset has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA
{
    public class TrackableObject : MonoBehaviour
    {
        [SerializeField]
        private GameObject _renderer;

        [SerializeField]
        private Transform _pivotX;
        [SerializeField]
        private Transform _pivotY;
        private Material[] _materials;

        public GameObject Renderer
        {
            get { return _renderer; }
        }

        public Transform PivotX
        {
            get { return _pivotX; }
        }

        public Transform PivotY
        {
            get { return _pivotY; }
        }

        public Material[] Materials
        {
            get { return _materials; }
        }

        void Init()
        {
            // Only active child renderers are collected. Renderer.materials returns per-renderer
            // instances, so texturing them affects this model alone.
            var renders = _renderer.GetComponentsInChildren<Renderer>();
            if (renders != null)
            {
                List<Material> mats = new List<Material>();

                for (int ii = 0; ii < renders.Length; ii++)
                {
                    mats.AddRange(renders[ii].materials);
                }

                // The array is rebuilt on every Reset, so materials added since the last call are
                // picked up.
                _materials = mats.ToArray();
            }
        }

        public void Reset()
        {
            Init();
            // Setting world-space euler angles to zero aligns both pivots with the world axes,
            // undoing earlier swipe rotations.
            PivotX.eulerAngles = Vector3.zero;
            PivotY.eulerAngles = Vector3.zero;
        }
    }
}
