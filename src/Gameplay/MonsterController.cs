/*
 * Drives the monster form's movement through a small state machine. Awake builds one instance of
 * each IMonsterState, all sharing the same movement, physics, animator and stickman references.
 * OnEnable then picks the run or fall state depending on whether the player is grounded. Each
 * frame, and each jump, attack or swipe-end input, is forwarded to currentState, and the states
 * switch currentState themselves through the public fields here. While enabled it takes over swipe
 * handling from StickmanController and hands it back on disable.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterController : MonoBehaviour
    {
        /// <summary>
        /// Hashing once lets the states pass ints to SetTrigger; NonSerialized keeps Unity from
        /// saving or overwriting these values.
        /// </summary>
        [System.NonSerialized]
        public int atkClip = Animator.StringToHash("Atk");

        [System.NonSerialized]
        public int jumpClip = Animator.StringToHash("Jump");

        [System.NonSerialized]
        public int jumpAtkClip = Animator.StringToHash("JumpAtk");

        [System.NonSerialized]
        public int runClip = Animator.StringToHash("Run");

        [System.NonSerialized]
        public int fallClip = Animator.StringToHash("Fall");

        public PlayerBaseAttack playerBaseAttack;
        public StickmanController stickmanController;
        
        public PlayerMovement playerMovement;
        public Rigidbody2D playerRigid2D;
        public PlayerInput playerInput;

        public Animator anim;

        /// <summary>
        /// This is assigned only by SetStateOnEnable and by the states. Unity runs OnEnable after
        /// Awake, so a state is set before the first Update.
        /// </summary>
        public IMonsterState currentState;
        public MonsterRunState runState;
        public MonsterJump1State jump1State;
        public MonsterJump2State jump2State;
        public MonsterFallState fallState;
        public MonsterRunAttackState runAttackState;
        public MonsterJumpAttackState jumpAttackState;

        public UnityEngine.Events.UnityEvent attackEvent;

        private void Awake()
        {
            runState = new MonsterRunState(this, playerMovement, playerRigid2D, anim, stickmanController);
            fallState = new MonsterFallState(this, playerMovement, playerRigid2D, anim, stickmanController);
            jump1State = new MonsterJump1State(this, playerMovement, playerRigid2D, anim, stickmanController);
            jump2State = new MonsterJump2State(this, playerMovement, playerRigid2D, anim, stickmanController);
            runAttackState = new MonsterRunAttackState(this, playerMovement, playerRigid2D, anim, stickmanController);
            jumpAttackState = new MonsterJumpAttackState(this, playerMovement, playerRigid2D, anim, stickmanController);
        }

        private void Update()
        {
            currentState.Update();
        }

        public void PointerDownJump()
        {
            currentState.PointerDownJump();
        }

        public void PointerDownAttack()
        {
            // Attack input is dropped while the base attack is not ready, so no state ever sees
            // it.
            if (playerBaseAttack.CheckForValidToAttack())
            {
                currentState.PointerDownAttack();
            }
        }

        public void Attack()
        {
            // The int overload of Random.Range excludes its maximum, so BladeNumber is 3 or 4 for
            // every attack helper.
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(atkClip);
            playerBaseAttack.ShowCooldownUI();
        }

        /// <summary>
        /// This is the same as Attack but also enters the run-attack state; Attack itself is used
        /// by states that are already attacking.
        /// </summary>
        public void ToRunAttackState()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(atkClip);
            playerBaseAttack.ShowCooldownUI();
            
            currentState = runAttackState;
        }
        
        public void AirAttack()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(jumpAtkClip);
            playerBaseAttack.ShowCooldownUI();
        }

        /// <summary>
        /// This is the airborne counterpart of ToRunAttackState: it uses the jump-attack trigger
        /// and enters jumpAttackState.
        /// </summary>
        public void ToJumpAttackState()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(jumpAtkClip);
            playerBaseAttack.ShowCooldownUI();
            
            currentState = jumpAttackState;
        }

        public void MakeFlash()
        {
            StartCoroutine(playerMovement.MakeFlash());
        }
        
        private void OnEnable()
        {
            // Listeners are re-added on every enable, each time the monster form is switched on.
            GetMonsterControlButton();
            SetStateOnEnable();
            // The monster subscribes to swipe-end first and the stickman stops listening after;
            // OnDisable reverses both.
            DoListenToTheSwipeEvent(true);
            stickmanController.DoListenToTheSwipeEvent(false);
        }

        private void OnDisable()
        {
            DoListenToTheSwipeEvent(false);
            stickmanController.DoListenToTheSwipeEvent(true);
        }

        private bool enableSwipeControl;
        /// <summary>
        /// A swipe end goes to the current state, where jump and run-type states flash and the fall
        /// and second-jump states do nothing.
        /// </summary>
        void On_SwipeEnd(Gesture gesture)
        {
            currentState.PointerEndDrag();
        }

        private void SetStateOnEnable()
        {
            // Entering mid-air starts in fall, so landing is detected by the fall state's Update.
            if (playerMovement.isGrounded)
            {
                anim.SetTrigger(runClip);
                currentState = runState;
            }
            else
            {
                anim.SetTrigger(fallClip);
                currentState = fallState;
            }
        }

        public void FinishAttackAnimation()
        {
            currentState.FinishAnimationAttack();
        }

        public void GetMonsterControlButton()
        {
            playerInput.AddCharacterAttackListener(PointerDownAttack);
            playerInput.AddCharacterJumpListener(PointerDownJump);
        }

        public void DoListenToTheSwipeEvent(bool doListen)
        {
            // The flag makes repeated calls idempotent: calling with true twice subscribes once,
            // and calling with false when not subscribed does nothing.
            if (doListen && !enableSwipeControl)
            {
                EasyTouch.On_SwipeEnd += On_SwipeEnd;
                enableSwipeControl = true;
            }
            else if (!doListen && enableSwipeControl)
            {
                EasyTouch.On_SwipeEnd -= On_SwipeEnd;
                enableSwipeControl = false;
            }
        }

        private void OnDestroy()
        {
            // Unsubscribing here keeps the static EasyTouch event from pointing at a destroyed
            // controller.
            DoListenToTheSwipeEvent(false);
        }
    }
}
