/*
 * Moves a pet that follows the player. Per-frame movement is handed to a state object, here the
 * follow state built in Awake, which reads and writes this controller's public fields. Awake
 * caches the player references and subscribes to game state changes. On START, if the player is
 * left of x = 10, the companion is placed at x = -8, at y 0 when flying or at yGround otherwise.
 * SetPositionOnAwake does the same placement without the check and starts a loop that keeps
 * varying currentSpeed.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Gameplay
{
    public class CompanionController : MonoBehaviour
    {
        public bool isFlyingPet;
        public float speed;
        public float offsetSpeed;
        [HideInInspector]
        public float currentSpeed;
        public Vector2 offsetWayPoint;
        public float yGround;

        [HideInInspector]
        public Vector3 moveDirection;             // waypoint to move to
        public ICompanionState petState;         // Interface state
        public CompanionFollowState followState;

        [HideInInspector]
        public PlayerMovement playerMovement;
        [HideInInspector]
        public Transform playerTrans;            // waypoint of player
        [HideInInspector]
        public Transform trans;                  // waypoint of companion

        // Use this for initialization
        void Awake() {
            // Cached before the follow state is built, because that state reads trans on every
            // update.
            trans = transform;
            followState = new CompanionFollowState(this);
            
            playerMovement = ComponentCacher.Instance.PlayerMovement;
            playerTrans = ComponentCacher.Instance.PlayerTrans;
            petState = followState;
            currentSpeed = speed;
            // Unsubscribed only in OnDestroy, so the callback still runs while the companion is
            // disabled.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        void Update() {
            petState.Update();   // run follow state
        }

        void OnDestroy() {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.START:
                    // Repositions only while the player is left of x = 10.
                    if (playerMovement.trans.position.x < 10f) {
                        if (isFlyingPet) {
                            trans.position = new Vector3(-8f, 0f, 0f);
                        }
                        else {
                            trans.position = new Vector3(-8f, yGround, 0f);
                        }
                    }
                    break;
                case GameState.LOAD:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESUME:
                    break;
                case GameState.WIN:
                    break;
                case GameState.LOSE:
                    break;
                case GameState.ACTIVEATTACK:
                    break;
                case GameState.COMEINPORTAL:
                    break;
                case GameState.LEAVEPORTAL:
                    break;
                case GameState.REBORN:
                    break;
                case GameState.NEXTSTAGE:
                    break;
                case GameState.FINISHBOSS:
                    break;
                default:
                    break;
            }
        }

        public void SetPositionOnAwake() {
            // Starts the speed loop, which runs until this object's coroutines stop; each call
            // starts another loop.
            StartCoroutine(ChangeSpeed());

            if (isFlyingPet) {
                trans.position = new Vector3(-8f, 0f, 0f);
            }
            else {
                trans.position = new Vector3(-8f, yGround, 0f);
            }
        }

        private IEnumerator ChangeSpeed() {
            currentSpeed = speed;

            while (true) {
                // Tweens currentSpeed over 2 s toward a random target; with speed 4 and
                // offsetSpeed 2, the target lies between 4 and 6. The 2 s wait matches the tween
                // length, so each new tween starts as the last one ends.
                DOTween.To(()=> currentSpeed, x=> currentSpeed = x, speed + Random.Range(0f, offsetSpeed), 2f);
                yield return new WaitForSeconds(2f);
            }
        }
    }
}
