/*
 * Moves one body segment behind the transform ahead of it, which is the head or another segment.
 * Each frame GetTurnList points this segment's lists at the leader's LastHeadTurn and
 * RotationList, the same list objects rather than copies. BodyMovement walks to the first queued
 * turn point and takes that turn's angle. It then removes both entries from the leader's lists and
 * appends its own position and angle for the segment behind. With no turn queued, it lerps
 * straight toward the leader.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
	public class SnakePart : MonoBehaviour 
	{
		
        /// <summary>
        /// Set by SnakeMovement.BodySpawner before Start runs.
        /// </summary>
        public Transform targetransform;
        public SpriteRenderer BodySpriteRenderer;
        public SpriteRenderer SpriteOfBodyPart;
        public GameObject Theleg;
        /// <summary>
        /// Written every frame by SnakeMovement.BodyPartSetting; 0 stops the segment.
        /// </summary>
        public float bodySpeed;


        Transform _TargetBackPosition;
        Vector3 _TargetPosListBased;
        Vector3 _TargetPosition;
        public LinkedList<Vector3> LastHeadTurn = new LinkedList<Vector3>();
        LinkedList<Vector3> _ThisTurnListPos = new LinkedList<Vector3>();
        public LinkedList<float> RotationList = new LinkedList<float>();
        LinkedList<float> _ThisRotationList = new LinkedList<float>();

        private bool _IsPassedAllRoute = true;

        private void Start()
        {
            _TargetPosListBased = targetransform.position;
            transform.rotation = targetransform.rotation;
            // Gives each segment its own leg animation speed between 0.8 and 1.2.
            Theleg.GetComponent<Animator>().speed = Random.Range(0.8f, 1.2f);
        }

        void Update()
        {
            BodyMovement();
            GetTurnList();
        }

        private void OnDestroy()
        {
            targetransform = null;
            BodySpriteRenderer = null;
            SpriteOfBodyPart = null;
            Theleg = null;
            _TargetBackPosition = null;
            LastHeadTurn = null ;
            _ThisTurnListPos = null;
            RotationList = null;
            _ThisRotationList = null;
        }

        void BodyMovement()
        {
            if (_ThisTurnListPos.First == null)
            {
                _IsPassedAllRoute = true;
            }
            if(_ThisTurnListPos.First != null || (!_IsPassedAllRoute))
            {
                _TargetPosListBased = _ThisTurnListPos.First.Value;
                // On reaching the turn point (Unity's Vector3 equality allows a tiny difference),
                // the segment takes the turn's angle and removes the entry, which also removes it
                // from the leader, since the lists are shared.
                if (transform.position == _TargetPosListBased )
                {
                    transform.rotation = Quaternion.Euler(0 , 0 , _ThisRotationList.First.Value);
                    _ThisRotationList.RemoveFirst();
                    
                    _ThisTurnListPos.RemoveFirst();
                    LastHeadTurn.AddLast(transform.position);

                    RotationList.AddLast(transform.rotation.eulerAngles.z);

                    _IsPassedAllRoute = true;
                    
                }

                if (_ThisTurnListPos.First != null)
                {
                    _IsPassedAllRoute = false;
                }

                _TargetPosition = _TargetPosListBased;
                // MoveTowards runs at bodySpeed minus 1 per second, so bodySpeed 4 gives 3 units
                // per second.
                float lessSpeed = bodySpeed != 0 ? (bodySpeed / 1) - 1: 0;
                transform.position = Vector3.MoveTowards(transform.position, _TargetPosition, lessSpeed * Time.deltaTime);
            }
                 
            if (_ThisTurnListPos.First == null && _IsPassedAllRoute)
            {
                if (_ThisTurnListPos.First != null)
                {
                    _IsPassedAllRoute = false;
                }  
                _TargetPosition = targetransform.transform.position;
            }
            
              
            // This Lerp closes bodySpeed times deltaTime of the remaining gap each frame: 4 at
            // 0.02 s closes 8%, and a factor of 1 or more lands on the target.
            transform.position = Vector3.Lerp(transform.position, _TargetPosition, 1 * bodySpeed * Time.deltaTime);
        }

        /// <summary>
        /// Runs after BodyMovement, so on the first frame the segment still uses its own empty
        /// lists and follows its leader directly.
        /// </summary>
        void GetTurnList()
        {
            switch (targetransform.GetComponent<SnakePart>() ? 1: 0)
            {
                case 0:
                    _ThisTurnListPos = targetransform.GetComponent<SnakeMovement>().LastHeadTurn;
                    _ThisRotationList = targetransform.GetComponent<SnakeMovement>().RotationList;
                    break;
                case 1:
                    _ThisTurnListPos = targetransform.GetComponent<SnakePart>().LastHeadTurn;
                    _ThisRotationList = targetransform.GetComponent<SnakePart>().RotationList;
                    break;
            }


        }

  
        /// <summary>
        /// The leg is shown only on body parts; the tail, passed isTail true, hides it.
        /// </summary>
        public void ThisBodySeting(Sprite BodyType, bool isTail)
        {
            SpriteOfBodyPart.sprite = BodyType;
            Theleg.SetActive(isTail ? false : true);
        }


	}
}
