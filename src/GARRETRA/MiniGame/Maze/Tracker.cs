/*
 * Points an on-screen arrow at the nearest active object tagged _targetTag. Awake publishes the
 * static instance and creates the arrow inactive. Each Update rebuilds the list of tagged objects
 * and picks the one closest to this object. Each FixedUpdate recomputes the camera-edge bounds;
 * with a target it aims and clamps the arrow, and without one it hides the arrow and searches
 * again. ShowTracker and HideTracker toggle only the arrow's SpriteRenderer, so they are separate
 * from the search's SetActive calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
	/// <summary>
	/// Main core tracker of most Maze Objects.
	/// </summary>
	public class Tracker : MonoBehaviour
	{
		[SerializeField]
		private string _targetTag;

		[SerializeField]
		private GameObject _trackerObject;        


		private static Tracker _instance;

		public static Tracker Instance
		{
			get { return _instance; } 
		}

		private GameObject[] _targets;

		private GameObject _target;

		private GameObject _tracker;

		private List<Transform> _targetLocations;
		
		private Vector3 _player;

		private Vector3 _lowerLeft;

		private Vector3 _upperRight;

		private float _nearestDist = float.MaxValue;
		
		private int _chosenIndex = -1;

		private bool _isAllSet = false;

		private float _trackerX;

		private float _trackerY;

		void Awake()
		{
			_instance = this;

			_tracker = Instantiate(_trackerObject);
			_tracker.SetActive(false);
		}

		
		void Start () 
		{
			_targetLocations = new List<Transform>();
		}

		void FixedUpdate()
		{            
			UpdateBoundaries();

			if (_target != null)
			{            	
				SetTracker(_target);
			}
			else
			{
				_tracker.SetActive(false);
				_chosenIndex = -1;
				_nearestDist = float.MaxValue;
				UpdateTargets();
			}
		}


		void Update()
		{
			// Update target on awake
			if (!_isAllSet)
			{
				UpdateTargets();
				_isAllSet = true;
			}

			UpdateTargets();            
		}

        private void OnDestroy() {
            _trackerObject = null;
            _targets = null;
            _target = null;
            _tracker = null;
            _targetLocations = null;
            _instance = null;
        }
		
		/// <summary>
		/// Linear scan using a strict less-than, so ties keep the earlier entry: distances 4, 2, 2
		/// choose index 1. A non-empty list always sets _chosenIndex, because any finite distance
		/// is below float.MaxValue.
		/// </summary>
		private void FindNearestGoal(Vector3 from)
		{			
			_nearestDist = float.MaxValue;
			
			// When no active goals exist, _target is cleared and the arrow is not
			// re-enabled.
			_target = null;
			if (_targetLocations.Count > 0)
			{
				for (int i = 0; i < _targetLocations.Count; i++)
				{
					float distance = Vector3.Distance(from, _targetLocations[i].position);
					
					if (distance < _nearestDist)
					{                        
						_nearestDist = distance;
						_chosenIndex = i;                        
					}
				}

				_target = _targetLocations[_chosenIndex].gameObject;
				_tracker.SetActive(true);
			}
		}
		
		/// <summary>
		/// Viewport corners at depth 1.52, inset by 1.5 on the left, bottom and right and by 2 at
		/// the top, keep the clamped arrow inside the visible area.
		/// </summary>
		private void UpdateBoundaries()
		{
			_lowerLeft = Camera.main.ViewportToWorldPoint(
				new Vector3(0f, 0f, 1.52f)) 
						+ new Vector3(1.5f, 1.5f, 0f);

			_upperRight = Camera.main.ViewportToWorldPoint(
					new Vector3(1f, 1f, 1.52f)) 
								- new Vector3(1.5f, 2f, 0f);
		}
		
		private void SetTracker(GameObject toward)
		{            
			if (!_tracker.activeInHierarchy)
			{
				_tracker.SetActive(true);
			}                
			
			// The arrow's up axis is set opposite to the direction from this object to the target.
			_tracker.transform.up = -(toward.transform.position - this.transform.position).normalized;
			
			// X position
			_trackerX = Mathf.Clamp(toward.transform.position.x,
				_lowerLeft.x, _upperRight.x);

			// Y position
			_trackerY = Mathf.Clamp(toward.transform.position.y,
				_lowerLeft.y, _upperRight.y);

			// Tracker position
			_tracker.transform.position = new Vector3(_trackerX, _trackerY);
		}

		public void UpdateTargets()
		{
			_player = gameObject.transform.position;
			_targetLocations.Clear();
			_targets = GameObject.FindGameObjectsWithTag(_targetTag);			

			for (int i = 0; i < _targets.Length; i++)
			{
                if (_targets[i].activeInHierarchy) {
					_targetLocations.Add(_targets[i].transform);
				}				
			}

			FindNearestGoal(_player);
		}

        /// <summary>
        /// Only the renderer is toggled, so FixedUpdate's SetActive calls neither undo a hide nor
        /// replace a show.
        /// </summary>
        public void ShowTracker() {
            _tracker.GetComponent<SpriteRenderer>().enabled = true;
        }

        public void HideTracker() {
            _tracker.GetComponent<SpriteRenderer>().enabled = false;
        }
	}
}
