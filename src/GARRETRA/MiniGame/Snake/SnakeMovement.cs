/*
 * Drives the head of a snake that turns only on grid lines, and keeps its chain of body segments
 * in step. Each frame Update grows or trims the chain toward BodyLength, moves the head forward
 * along its local up axis, restyles every segment, and completes any pending turn. Input methods
 * never rotate the head directly. They store a direction in _TurningKey and the grid coordinate
 * where the turn must happen, and PosCheckerController carries out the turn once the head reaches
 * that coordinate. Each completed turn appends the head's position and angle to LastHeadTurn and
 * RotationList, which the segment behind reads and consumes, passing them down the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.MiniGame.Snake;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Snake
{
	/// <summary>
	/// Expects the head object to have a parent, because spawned segments are parented to it.
	/// HeadSprites, BodySprites and TailSprites each need at least three entries.
	/// </summary>
	public class SnakeMovement : MonoBehaviour
	{
		public Transform ThisTransform;
		public GameObject BodyPartGameObject;
		public SpriteRenderer TheHeadImage;
		public Sprite[] HeadSprites;
		public Sprite[] BodySprites;
		public Sprite[] TailSprites;
		public GameObject ChiliEffect;
		public GameObject ConfusionEffect;
		public Camera TheCamera;

		/// <summary>
		/// Awake copies this into CurrentSpeed, and death zeroes both.
		/// </summary>
		public float NormalSpeed;
		public float CurrentSpeed;
		/// <summary>
		/// Target count of BodyList entries, including the head that Awake puts first. Update adds
		/// or removes one segment per frame until they match, so BodyLength 4 means the head plus
		/// three segments.
		/// </summary>
		public int BodyLength;
		/// <summary>
		/// Extra speed each segment gets on top of CurrentSpeed to form its bodySpeed.
		/// </summary>
		public float BodyInterval;
		/// <summary>
		/// Grid spacing on both axes; turns only happen on multiples of it (see PosXCalculation and
		/// PosYCalculation).
		/// </summary>
		public float TurnInterval;
		/// <summary>
		/// While false, BodySpawner returns at once, so the chain cannot grow, though it can still
		/// be trimmed.
		/// </summary>
		public bool IsSpawningBodyPart;
		

        [Header("Status")]
		public bool IsConfusing;
		/// <summary>
		/// Shows ChiliEffect and, unless confused, selects sprite set 1.
		/// </summary>
		public bool IsHot;
		/// <summary>
		/// Checked at the end of Update, which zeroes both speeds and blocks button input; segments
		/// then get bodySpeed 0.
		/// </summary>
		public bool IsDead;

        [Header("Control Button")]
        public Button LeftButton;
        public Button RightButton;
        public Image LeftButtonImage;
        public Image RightButtonImage;
        public Sprite LeftButtonSprite;
        public Sprite RightButtonSprite;
        
        /// <summary>
        /// False during the first second and after death. It gates DPadInput and SetButtonInput,
        /// while Move runs regardless.
        /// </summary>
        bool _IsMoving = false;
        /// <summary>
        /// Cleared when a turn is queued and set again by PosCheckerController when that turn
        /// completes, so inputs that check it allow one pending turn at a time.
        /// </summary>
        bool _IsAbleToTurn = true;
        /// <summary>
        /// Current heading as a z rotation in degrees. Because Move translates along local up, 0
        /// moves +y, 90 moves -x, 180 moves -y and 270 moves +x.
        /// </summary>
        float _targetAngle;
        /// <summary>
        /// Head first, tail last; each spawned segment follows the entry before it.
        /// </summary>
        public LinkedList<Transform> BodyList = new LinkedList<Transform>();
        /// <summary>
        /// Turn points the first segment has not consumed yet. That segment holds this same list
        /// and removes entries as it passes them.
        /// </summary>
        public LinkedList<Vector3> LastHeadTurn = new LinkedList<Vector3>();
        /// <summary>
        /// Turn angles, paired one-to-one and in order with LastHeadTurn.
        /// </summary>
        public LinkedList<float> RotationList = new LinkedList<float>();

        /// <summary>
        /// Sorting order for the next segment. Each spawn raises it, so the first segment gets 2
        /// and newer segments draw above older ones.
        /// </summary>
        int _BodySpriteOrderCount = 1;
        /// <summary>
        /// _HorizontalLock blocks left and right turns while heading left or right, and
        /// _VerticalLock blocks up and down turns while heading up or down. The head starts at
        /// angle 0 (up), so the first turn must be horizontal.
        /// </summary>
        bool _HorizontalLock = false;
        bool _VerticalLock = true;
        /// <summary>
        /// Direction of the pending turn, and the current heading once that turn completes.
        /// SetButtonInput reads it to turn relative to the heading.
        /// </summary>
        string _TurningKey;
        bool _InDelayTurn;
        /// <summary>
        /// Grid coordinate at which the pending turn happens: x for up and down turns, y for left
        /// and right turns.
        /// </summary>
        float _tempPosPrediction;
        Vector2 _firstPressPos;
        Vector2 _secondPressPos;
        Vector2 _currentSwipe;
        /// <summary>
        /// Raised by stationary touch frames and by each completed turn; SwipeInput ignores drags
        /// while it equals 2.
        /// </summary>
        int _countSwipeMovement;

        private void Awake()
        {
            ThisTransform = gameObject.transform;
            // The head is BodyList's first entry, so the first spawned segment follows the head
            // and every count includes it.
            BodyList.AddLast(transform);
            CurrentSpeed = NormalSpeed;
        }

        void Start()
        {
            StartCoroutine(DelayMovement());
        }

        void Update()
        {
            // At most one segment is added or removed per frame, so a jump in BodyLength is worked
            // off over several frames.
            if (BodyList.Count < BodyLength )
            {
                BodySpawner(0);
            }

            if (BodyList.Count > BodyLength )
            {
                BodyDestroyer();
            }

            // Order matters here. The head moves before PosCheckerController runs, so a head that
            // overshoots a turn coordinate this frame is snapped back before rendering.
            Move();
            BodyPartSetting();
            PosCheckerController();
            ButtonSpriteController();

            // Arrow keys act like the on-screen buttons and give a turn relative to the heading,
            // not an absolute direction.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SetButtonInput(0);
            }
            
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SetButtonInput(1);
            }

            // Handled after this frame's Move, so the head still advances once on the frame IsDead
            // becomes true.
            if (IsDead)
            {
                CurrentSpeed = 0;
                NormalSpeed = 0;
                _IsMoving = false;
            }
        }

        private void OnDestroy()
        {
            ThisTransform = null;
            BodyPartGameObject = null;
            TheHeadImage = null;
            HeadSprites = null;
            BodySprites = null;
            TailSprites = null;
            ChiliEffect = null;
            ConfusionEffect = null;
            TheCamera = null;

            LeftButton = null;
            RightButton = null;
            LeftButtonImage = null;
            RightButtonImage = null;
            LeftButtonSprite = null;
            RightButtonSprite = null;

            BodyList = null;
            LastHeadTurn = null;
            RotationList = null;
        }

        public void Move()
        {
            // Distance per frame is CurrentSpeed times the frame time along the head's rotated up
            // axis; speed 3 at 0.02 s per frame moves 0.06 units.
            ThisTransform.Translate(Vector2.up * CurrentSpeed * Time.deltaTime, Space.Self);
        }

        /// <summary>
        /// SpawnInterval shifts the new segment down on y from the current tail. Update passes 0,
        /// so the segment appears exactly on the tail.
        /// </summary>
        void BodySpawner(float SpawnInterval)
        {
            if (!IsSpawningBodyPart)
            {
                return;
            }

            Transform TempBody = null;
            // No follower has consumed the current tail's turn lists, so they hold every turn it
            // has passed. Clearing them stops the new segment from replaying those turns, and it
            // simply follows the tail directly.
            TempBody = BodyList.Last.Value;
            if (!TempBody.GetComponent<SnakePart>())
            {
                TempBody.GetComponent<SnakeMovement>().LastHeadTurn.Clear();
                TempBody.GetComponent<SnakeMovement>().RotationList.Clear();
            }
            else
            {
                TempBody.GetComponent<SnakePart>().LastHeadTurn.Clear();
                TempBody.GetComponent<SnakePart>().RotationList.Clear();
            }
            GameObject BodyPart = Instantiate(BodyPartGameObject, TempBody.position, Quaternion.identity);
            SnakePart BodyPartScript = BodyPart.GetComponent<SnakePart>();
            // Parented to the head's parent rather than the head, so the head's rotation and
            // movement do not carry the segment along.
            BodyPart.transform.SetParent(transform.parent.gameObject.transform);
            BodyPart.transform.position = new Vector3(TempBody.position.x, TempBody.position.y - SpawnInterval, TempBody.position.z);
            _BodySpriteOrderCount += 1;

            BodyPartScript.targetransform = TempBody;
            BodyPartScript.BodySpriteRenderer.sortingOrder = _BodySpriteOrderCount;
            // BodyPartSetting replaces this name on its next pass.
            BodyPart.name = "Body "+ BodyList.Count;

            BodyList.AddLast(BodyPart.transform);

        }

        /// <summary>
        /// Removes the tail; BodyPartSetting then styles the new last segment as the tail. Because
        /// the head is in BodyList, a BodyLength below 1 would remove the head itself.
        /// </summary>
        void BodyDestroyer()
        {
            Destroy(BodyList.Last.Value.gameObject);
            BodyList.RemoveLast();
        }

        /// <summary>
        /// Reapplies each segment's speed, collider, scale and sprites every frame. A segment that
        /// stops being the tail therefore loses its tail look on the next pass.
        /// </summary>
        void BodyPartSetting()
        {
            ChiliEffect.SetActive(IsHot);
            ConfusionEffect.SetActive(IsConfusing);

            // Starts at -1, so the head is named index 0 and the first segment index 1.
            int SnakeBodyCount = -1;
            Transform lastTarget = null;
            foreach (Transform TempBody in BodyList) {
                TempBody.name = "Snake No ("+ (SnakeBodyCount += 1) +")";

                // The head has no SnakePart and is skipped.
                if (!TempBody.GetComponent<SnakePart>())
                {
                    continue;
                }
                    
                SnakePart BodyPartScript = TempBody.GetComponent<SnakePart>();
                BodyPartScript.bodySpeed = !IsDead ? CurrentSpeed + BodyInterval : 0;
                if (IsDead)
                {
                    BodyPartScript.Theleg.GetComponent<Animator>().speed = 0.3f;
                }
                // The BoxCollider2D of the two segments nearest the head is turned off.
                if (SnakeBodyCount == 1 || SnakeBodyCount == 2 )
                {
                    TempBody.GetComponent<BoxCollider2D>().enabled = false;
                }
                TempBody.localScale = new Vector3(0.44f, 0.44f, 0.44f);

                SpriteSetting(BodyPartScript, false);

                lastTarget = TempBody;

            }

            // lastTarget stays null when there are no segments. In that case no tail is styled and
            // the head sprite is not refreshed this frame.
            if (lastTarget)
            {
                SnakePart BodyPartScript = lastTarget.GetComponent<SnakePart>();
                SpriteSetting(BodyPartScript, true);
                lastTarget.localScale = new Vector3(0.36f, 0.36f, 0.36f);
                // The tail runs faster than the other segments: with CurrentSpeed 3 and
                // BodyInterval 1 it gets 5.2 instead of 4.
                BodyPartScript.bodySpeed += !IsDead ? 1.2f : 0;
            }
        }

        /// <summary>
        /// Returns the next x grid line, a multiple of TurnInterval, ahead of the head in its
        /// horizontal heading, or 0 when heading up or down. With TurnInterval 1, heading 90 (-x),
        /// x 2.3 gives 2.0 and x -2.3 gives -3.0. Heading 270 (+x), x -2.3 gives -2.0 and x 2.3
        /// gives 3.0.
        /// </summary>
        float PosXCalculation()
        {
            float targetPos = 0;
            // At an exact multiple the result depends on sign. Heading -x, x 2.0 gives 2.0, a turn
            // at once, but x -2.0 gives -3.0, a full cell ahead. Heading +x, x -2.0 gives -2.0 and
            // x 2.0 gives 3.0.
            if (_targetAngle == 90)
            {
                if (transform.position.x < 0 )
                {
                    targetPos = transform.position.x - (TurnInterval - (Mathf.Abs(transform.position.x) % TurnInterval));
                }
                else
                {
                    targetPos = transform.position.x - (Mathf.Abs(transform.position.x) % TurnInterval);
                }
            }

            if ( _targetAngle == 270)
            {
                if (transform.position.x < 0)
                {
                    targetPos = transform.position.x + (Mathf.Abs(transform.position.x) % TurnInterval);
                }
                else
                {
                    targetPos = transform.position.x + (TurnInterval - (Mathf.Abs(transform.position.x) % TurnInterval));
                }
            }   

            return targetPos;
        }

        /// <summary>
        /// Applies the same rule on y while heading 0 (+y) or 180 (-y), and returns 0 otherwise.
        /// With TurnInterval 0.5 heading +y, y 1.2 gives 1.2 + (0.5 - 0.2) = 1.5, and y -1.2 gives
        /// -1.2 + 0.2 = -1.0.
        /// </summary>
        float PosYCalculation()
        {
            float targetPos = 0;

            if (_targetAngle == 0)
            {
                if (transform.position.y < 0)
                {
                    targetPos = transform.position.y + (Mathf.Abs(transform.position.y) % TurnInterval);
                }
                else
                {
                    targetPos = transform.position.y + (TurnInterval - (Mathf.Abs(transform.position.y) % TurnInterval));
                }
            }

            if ( _targetAngle == 180)
            {
                if (transform.position.y < 0)
                {
                    targetPos = transform.position.y - (TurnInterval - (Mathf.Abs(transform.position.y) % TurnInterval));
                }
                else
                {
                    targetPos = transform.position.y - (Mathf.Abs(transform.position.y) % TurnInterval);
                }
            }   

            return targetPos;
        }


        void KeyPress()
        {
            
            if (!_IsAbleToTurn)
            {
                return;
            }
             
             bool isUp = Input.GetKeyDown(KeyCode.UpArrow);
             bool isDown = Input.GetKeyDown(KeyCode.DownArrow);
             bool isLeft = Input.GetKeyDown(KeyCode.LeftArrow);
             bool isRight = Input.GetKeyDown(KeyCode.RightArrow);

            if ((!IsConfusing ? isUp : isDown) && !_VerticalLock) 
            {
                _tempPosPrediction = PosXCalculation();
                _TurningKey = "up";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if ((!IsConfusing ? isLeft : isRight) && !_HorizontalLock) 
            {
                _tempPosPrediction = PosYCalculation();
                _TurningKey = "left";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if ((!IsConfusing ? isRight : isLeft) && !_HorizontalLock) 
            {
                _tempPosPrediction = PosYCalculation();
                _TurningKey = "right";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if ((!IsConfusing ? isDown : isUp) && !_VerticalLock) 
            {
                _tempPosPrediction = PosXCalculation();
                _TurningKey = "down";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }




        }


        /// <summary>
        /// Turns from a drag of the first touch, measured from an anchor point that starts where
        /// the touch began.
        /// </summary>
        public void SwipeInput()
        {
            if (Input.touchCount > 0)
            {
                Touch TempTouch = Input.touches[0];
                if (TempTouch.phase == TouchPhase.Began)
                {
                    _countSwipeMovement = 0;
                    _firstPressPos = new Vector2(TempTouch.position.x , TempTouch.position.y);
                }

                if (TempTouch.phase == TouchPhase.Canceled)
                {
                    _countSwipeMovement = 0;
                }

                // While the finger rests, the anchor follows it, so the next drag is measured from
                // where it stopped.
                if (TempTouch.phase == TouchPhase.Stationary)
                {
                    _firstPressPos = new Vector2(TempTouch.position.x , TempTouch.position.y);
                    _countSwipeMovement++;
                }

                if (TempTouch.phase == TouchPhase.Moved)
                {
                    // Drags are ignored while the counter is exactly 2. It resets on Began and
                    // Canceled and rises with stationary frames and with each completed turn.
                    if (_countSwipeMovement == 2 )
                    {
                        return;
                    }
                    _secondPressPos = new Vector2(TempTouch.position.x , TempTouch.position.y);
                    _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);
                    // After normalizing, a component reaches -1 or 1 only for a purely
                    // axis-aligned swipe, so the strict bounds below reject a swipe along the
                    // heading's own axis. A diagonal swipe counts toward whichever perpendicular
                    // direction the heading allows.
                    _currentSwipe.Normalize();

                    bool isUp = false;
                    bool isDown = false;
                    bool isLeft = false;
                    bool isRight = false;

                    // Only turns perpendicular to the heading are tested: left or right while
                    // heading up or down, up or down while heading left or right.
                    if ((_targetAngle == 0 || _targetAngle == 180 ) && !_HorizontalLock)
                    {
                         isLeft = _currentSwipe.x < 0 && _currentSwipe.y > -1 && _currentSwipe.y < 1;
                         isRight = _currentSwipe.x > 0 && _currentSwipe.y > -1 && _currentSwipe.y < 1;
                    }

                    if ((_targetAngle == 90 || _targetAngle == 270 ) && !_VerticalLock)
                    {
                         isUp = _currentSwipe.y > 0 && _currentSwipe.x > -1 && _currentSwipe.x < 1; 
                         isDown = _currentSwipe.y < 0 && _currentSwipe.x > -1 && _currentSwipe.x < 1;
                    }

                    if (IsConfusing && isUp)
                    {
                        isUp = false;
                        isDown = true;
                    }
                    else if (IsConfusing && isDown)
                    {
                        isUp = true;
                        isDown = false;
                    }

                    if (IsConfusing && isLeft)
                    {
                        isLeft = false;
                        isRight = true;
                    }
                    else if (IsConfusing && isRight)
                    {
                        isLeft = true;
                        isRight = false;
                    }

                    if (isUp) 
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "up";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                        // The anchor moves to the current touch, nudged 0.5 pixels toward the
                        // chosen turn, which under confusion is opposite the finger. Continuing
                        // the same drag is then measured afresh from here.
                        _firstPressPos = new Vector2(TempTouch.position.x, TempTouch.position.y + 0.5f);       
                    }
                    if(isDown)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "down";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                        _firstPressPos = new Vector2(TempTouch.position.x, TempTouch.position.y - 0.5f);   
                    }
                    if (isLeft) 
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "left";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                        _firstPressPos = new Vector2(TempTouch.position.x - 0.5f, TempTouch.position.y);   
                    }
                    if (isRight) 
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "right";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                        _firstPressPos = new Vector2(TempTouch.position.x + 0.5f, TempTouch.position.y);   
                    }
                }
            }
        }

        /// <summary>
        /// Turns toward the point touched. When a touch begins, its world position, taken from
        /// TheCamera at the near clip plane, is compared with the head. The turn goes to the side
        /// perpendicular to the heading: heading up at x 1, a touch at world x -2 gives a left
        /// turn.
        /// </summary>
        public void TouchMovementInput()
        {
            if (Input.touchCount > 0)
            {
                Touch TempTouch = Input.touches[0];
                if (TempTouch.phase == TouchPhase.Began)
                {
                    _firstPressPos = new Vector2(ThisTransform.position.x , ThisTransform.position.y);
                    _secondPressPos = TheCamera.ScreenToWorldPoint(new Vector3(TempTouch.position.x, TempTouch.position.y, TheCamera.nearClipPlane));
                    _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);
                    _currentSwipe.Normalize();

                    bool isUp = false;
                    bool isDown = false;
                    bool isLeft = false;
                    bool isRight = false;

                    if ((_targetAngle == 0 || _targetAngle == 180 ) && !_HorizontalLock)
                    {
                         // A touch exactly in line with the head on this axis gives 0 and no turn.
                         isLeft = _currentSwipe.x < 0;
                         isRight = _currentSwipe.x > 0;
                    }

                    if ((_targetAngle == 90 || _targetAngle == 270 ) && !_VerticalLock)
                    {
                         isUp = _currentSwipe.y > 0; 
                         isDown = _currentSwipe.y < 0;
                    }

                    if (IsConfusing && isUp)
                    {
                        isUp = false;
                        isDown = true;
                    }
                    else if (IsConfusing && isDown)
                    {
                        isUp = true;
                        isDown = false;
                    }

                    if (IsConfusing && isLeft)
                    {
                        isLeft = false;
                        isRight = true;
                    }
                    else if (IsConfusing && isRight)
                    {
                        isLeft = true;
                        isRight = false;
                    }


                    if (isUp) 
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "up";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if(isDown)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "down";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (isLeft) 
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "left";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (isRight) 
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "right";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                }
            }
            
        }

        public void DPadInput(int Key) // 0 = 'W'  | 1 = 'S' | 2 = 'A' | 3 = 'D'
        {
            // Ignored while a turn is pending, during the start delay and after death.
            if ( !_IsAbleToTurn || !_IsMoving)
            {
                return;
            }

            // Under confusion, up and down swap and left and right swap. After the first swap Key
            // is 0 or 1, so the second test cannot swap it back.
            if (IsConfusing)
            {
                if (Key == 0 || Key == 1)
                {
                    Key = Key == 0 ? 1 : 0;
                }
                if (Key == 2 || Key == 3)
                {
                    Key = Key == 2 ? 3 : 2;
                }
            }

            // Keys along the current axis are dropped by the locks, for example Key 0 while
            // heading up or down.
            if (Key == 0 && !_VerticalLock)
            {
                _tempPosPrediction = PosXCalculation();
                _TurningKey = "up";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if (Key == 1 && !_VerticalLock)
            {
                _tempPosPrediction = PosXCalculation();
                _TurningKey = "down";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if (Key == 2 && !_HorizontalLock)
            {
                _tempPosPrediction = PosYCalculation();
                _TurningKey = "left";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            if (Key == 3 && !_HorizontalLock)
            {
                _tempPosPrediction = PosYCalculation();
                _TurningKey = "right";
                _InDelayTurn = true;
                _IsAbleToTurn = false;
            }
            
        }

        public void SetButtonInput(int key) // 0 = 'Left' | 1 = 'Right'
        {
            if ( !_IsAbleToTurn || !_IsMoving)
            {
                return;
            }

            // Played only after the guard, so presses during a pending turn or before movement
            // starts make no sound.
            Singleton<AudioManager>.Instance.PlaySFX("select", false);

            if (IsConfusing)
            {
                key = key == 0 ? 1 : 0;
            }

            // _TurningKey holds the current heading here, since this method returns while a turn
            // is pending. Key 0 turns counterclockwise and 1 clockwise relative to that heading:
            // heading down, key 0 gives right and key 1 gives left.
            switch(_TurningKey)
            {
                case "up":
                    if (key == 0 && !_HorizontalLock)
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "left";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (key != 0 && !_HorizontalLock)
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "right";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }  
                    break;
                case "right":
                    if (key == 0 && !_VerticalLock)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "up";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (key != 0 && !_VerticalLock)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "down";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }  
                    break;
                case "down":
                    if (key == 0 && !_HorizontalLock)
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "right";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (key != 0 && !_HorizontalLock)
                    {
                        _tempPosPrediction = PosYCalculation();
                        _TurningKey = "left";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }  
                    break;
                case "left":
                    if (key == 0 && !_VerticalLock)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "down";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    }
                    if (key != 0 && !_VerticalLock)
                    {
                        _tempPosPrediction = PosXCalculation();
                        _TurningKey = "up";
                        _InDelayTurn = true;
                        _IsAbleToTurn = false;
                    } 
                    break;
            }

        }

        /// <summary>
        /// Swaps the button sprites while confused, matching the swapped key in SetButtonInput.
        /// </summary>
        void ButtonSpriteController()
        {
            if (IsConfusing)
            {
                LeftButtonImage.sprite = RightButtonSprite;
                RightButtonImage.sprite = LeftButtonSprite;
            }
            else
            {
                LeftButtonImage.sprite = LeftButtonSprite;
                RightButtonImage.sprite = RightButtonSprite;
            }
        }

        /// <summary>
        /// Completes the pending turn once the head reaches or passes the predicted coordinate in
        /// its direction of travel. The head is first snapped onto that grid line, which discards
        /// any overshoot from a long frame, and is then rotated. Only after that can another turn
        /// be queued.
        /// </summary>
        void PosCheckerController()
        {
            bool ItisPassingNode = false;

             if (!_InDelayTurn)
            {
                return;
            }

            switch(_TurningKey)
            {
                case "up":
                    // Heading -x (90), the line is reached when x falls to the prediction; heading
                    // +x (270), when x rises to it. With prediction 2.0 heading -x, the head waits
                    // at x 2.04, and at 1.97 it snaps to 2.0 and turns up.
                    if (_targetAngle == 90 && transform.position.x <= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }
                    else if (_targetAngle == 270 && transform.position.x >= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }

                    if (ItisPassingNode)
                    {
                        transform.position = new Vector3(_tempPosPrediction, transform.position.y, transform.position.z);
                        VerticalKeyMovement(0);
                        _InDelayTurn = false;
                        _IsAbleToTurn = true;
                    }
                    break;

                case "left":
                    if (_targetAngle == 0 && transform.position.y >= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }
                    else if (_targetAngle == 180 && transform.position.y <= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }

                    if (ItisPassingNode)
                    {
                        transform.position = new Vector3(transform.position.x , _tempPosPrediction, transform.position.z);
                        HorizontalKeyMovement(0);
                        _InDelayTurn = false;
                        _IsAbleToTurn = true;
                    }
                    break;

                case "right":
                    if (_targetAngle == 0 && transform.position.y >= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }
                    else if (_targetAngle == 180 && transform.position.y <= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }

                    if (ItisPassingNode)
                    {
                        transform.position = new Vector3(transform.position.x , _tempPosPrediction, transform.position.z);
                        HorizontalKeyMovement(1);
                        _InDelayTurn = false;
                        _IsAbleToTurn = true;
                    }
                    break;

                case "down":
                    if (_targetAngle == 90 && transform.position.x <= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }
                    else if (_targetAngle == 270 && transform.position.x >= _tempPosPrediction)
                    {
                        ItisPassingNode = true;
                    }

                    if (ItisPassingNode)
                    {
                        transform.position = new Vector3(_tempPosPrediction, transform.position.y, transform.position.z);
                        VerticalKeyMovement(1);
                        _InDelayTurn = false;
                        _IsAbleToTurn = true;
                    }
                    break;
            }




        }

        /// <summary>
        /// Key 0 turns the head to 90 (moving -x) and key 1 to 270 (moving +x). It then allows
        /// vertical turns and blocks horizontal ones. The snapped position and the angle are
        /// appended together, so LastHeadTurn and RotationList stay paired for the first segment.
        /// </summary>
        void HorizontalKeyMovement(int key)
        {
            // Each completed turn counts toward the counter that SwipeInput checks.
            _countSwipeMovement += 1;
            
            if (key == 0)
            {
                _targetAngle = 90;
                ThisTransform.rotation = Quaternion.Euler(ThisTransform.rotation.x, ThisTransform.rotation.y , _targetAngle);
                _HorizontalLock = true;
                _VerticalLock = false;
                RotationList.AddLast(_targetAngle);
                LastHeadTurn.AddLast(transform.position);
            }

            if (key == 1)
            {
                _targetAngle = 270;
                ThisTransform.rotation = Quaternion.Euler(ThisTransform.rotation.x, ThisTransform.rotation.y , _targetAngle);
                _HorizontalLock = true;
                _VerticalLock = false;
                RotationList.AddLast(_targetAngle);
                LastHeadTurn.AddLast(transform.position);
            }

        }

        /// <summary>
        /// Key 0 heads 0 (+y) and key 1 heads 180 (-y). The locks flip the other way from
        /// HorizontalKeyMovement, and the turn is recorded the same way.
        /// </summary>
        void VerticalKeyMovement(int key)
        {
            _countSwipeMovement += 1;
            
            if (key == 0)
            {
                _targetAngle = 0;
                ThisTransform.rotation = Quaternion.Euler(ThisTransform.rotation.x, ThisTransform.rotation.y , _targetAngle);
                _VerticalLock = true;
                _HorizontalLock = false;
                RotationList.AddLast(_targetAngle);
                LastHeadTurn.AddLast(transform.position);
            }

            if (key == 1)
            {
                _targetAngle = 180;
                ThisTransform.rotation = Quaternion.Euler(ThisTransform.rotation.x, ThisTransform.rotation.y , _targetAngle);
                _VerticalLock = true;
                _HorizontalLock = false;
                RotationList.AddLast(_targetAngle);
                LastHeadTurn.AddLast(transform.position);
            }

        }

        /// <summary>
        /// Sets the head sprite and one segment's body or tail sprite from index 0 (normal), 1
        /// (hot) or 2 (confused). Confusion takes precedence when both states are on.
        /// </summary>
        void SpriteSetting(SnakePart snakeScript, bool isTail)
        {
            if (!IsHot && !IsConfusing)
            {
                TheHeadImage.sprite = HeadSprites[0];
                snakeScript.ThisBodySeting(isTail ? TailSprites[0]: BodySprites[0], isTail);
            }
            if (IsHot && !IsConfusing)
            {
                TheHeadImage.sprite = HeadSprites[1];
                snakeScript.ThisBodySeting(isTail ? TailSprites[1]: BodySprites[1], isTail);
            }
            if (IsConfusing && !IsHot)
            {
                TheHeadImage.sprite = HeadSprites[2];
                snakeScript.ThisBodySeting(isTail ? TailSprites[2]: BodySprites[2], isTail);
            }
            if (IsHot && IsConfusing)
            {
                TheHeadImage.sprite = HeadSprites[2];
                snakeScript.ThisBodySeting(isTail ? TailSprites[2]: BodySprites[2], isTail);
            }
        }

        /// <summary>
        /// Holds input for one second after Start: the buttons are not interactable and _IsMoving
        /// is false, though Move already runs. It then sets _TurningKey to up, matching the
        /// starting heading 0, so SetButtonInput has a heading to turn from.
        /// </summary>
        IEnumerator DelayMovement()
        {
            _IsMoving = false;
            LeftButton.interactable = false;
            RightButton.interactable = false;
            yield return new WaitForSeconds(1f);
            _TurningKey = "up";
            _IsMoving = true;
            LeftButton.interactable = true;
            RightButton.interactable = true;
        }

        

    
    }
}
