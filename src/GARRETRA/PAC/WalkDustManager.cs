/*
 * Spawns and tunes walking dust puffs. A lazily created singleton, loaded from a Resources prefab,
 * spawns each puff from a pool as a one-shot burst. It maps a speed value through four linear
 * functions to the particle system's emission rate, start lifetime, start speed and mid-life size.
 * Callers spawn a puff and then pass it, with a speed, to SetDustSpeed.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityPatterns;

namespace GARRETRA.PAC
{
    public class WalkDustManager : MonoBehaviour
    {

        [SerializeField]
        private GameObject _dustPrefab;
        [SerializeField]
        private Vector3 _spawnRotation;
        [SerializeField]
        private LinearFunction _emissionFunction;

        [SerializeField]
        private LinearFunction _startSpeedFuntion;
        [SerializeField]
        private LinearFunction _startLifeTimeFunction;
        [SerializeField]
        private LinearFunction _sizeOverLifeTimeFunction;


        private static WalkDustManager _instance;
        private const string _prefabResourcePath = "P&C/Walk Dust Manager";
        /// <summary>
        /// On first access with no instance, the getter loads the prefab from Resources and
        /// instantiates it; Instantiate throws if the load returns null. The setter lets another
        /// object take the slot directly.
        /// </summary>
        public static WalkDustManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>(_prefabResourcePath));
                    _instance = go.GetComponent<WalkDustManager>();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        private void Awake()
        {
            // Only a copy that differs from the registered instance is destroyed; Awake never
            // assigns _instance, which only the getter or setter sets.
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            WalkDustManager._instance = null;
            _dustPrefab = null;
            _emissionFunction = null;

            _startSpeedFuntion = null;
            _startLifeTimeFunction = null;
            _sizeOverLifeTimeFunction = null;

            _instance = null;

        }

        public void SetDustSpeed(ParticleSystem dust, float speed)
        {
            // A null system is ignored, so a caller can pass a puff that has already been removed
            // without a check.
            if (dust == null)
            {
                return;
            }
            Debug.LogFormat("speed : {0}", speed);
            var emission = dust.emission;
            emission.rate = new ParticleSystem.MinMaxCurve(_emissionFunction.GetY(speed));
            dust.startLifetime = _startLifeTimeFunction.GetY(speed);
            dust.startSpeed = _startSpeedFuntion.GetY(speed);

            // Size over lifetime goes from 0.05 at birth, through the speed-dependent value at 75%
            // of the life, to 0.4 at the end, with a multiplier of 1.
            AnimationCurve sizeCurve = new AnimationCurve();
            sizeCurve.AddKey(0, 0.05f);
            sizeCurve.AddKey(0.75f, _sizeOverLifeTimeFunction.GetY(speed));
            sizeCurve.AddKey(1, 0.4f);
            var sizeOverLifeTime = dust.sizeOverLifetime;
            sizeOverLifeTime.size = new ParticleSystem.MinMaxCurve(1, sizeCurve);

        }

        /// <summary>
        /// Spawns from the pool as a single non-looping burst and attaches a Destroyer timed to one
        /// cycle of the system; returns the puff so its particles can be scaled by the speed.
        /// </summary>
        public ParticleSystem SpawnDust(Vector3 position)
        {
            var dustGo = _dustPrefab.Spawn(position, Quaternion.Euler(_spawnRotation));
            var dust = dustGo.GetComponent<ParticleSystem>();
            dust.loop = false;
            dust.playOnAwake = false;

            // Reuses a Destroyer already on a pooled object instead of adding another one on every
            // spawn.
            var destroyer = dustGo.GetComponent<Destroyer>();
            if (destroyer == null)
            {
                destroyer = dustGo.AddComponent<Destroyer>();
            }
            destroyer.Duration = dust.duration;
            dust.Play();
            return dust;
        }
    }
}
