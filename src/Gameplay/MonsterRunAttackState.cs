/*
 * Ground attack state of the monster state machine. It has no per-frame logic, so transitions
 * happen only on jump input or when FinishAnimationAttack is called. Repeated attacks replay the
 * attack without leaving the state.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterRunAttackState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterRunAttackState(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            
        }

        public void PointerDownAttack()
        {
            // Attack replays the trigger and cooldown UI but keeps this state, unlike the run
            // state, which uses ToRunAttackState.
            monster.Attack();
        }

        public void PointerDownJump()
        {
            playerRigid2D.isKinematic = true;
            playerRigid2D.isKinematic = false;
            // Only jumped1 is set; jumped2 keeps its current value.
            playerMovement.AddForceOnJump();
            stickmanController.jumped1 = true;

            ToJump1State();
        }

        public void ToJump1State()
        {
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump1State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToFallState()
        {
            // Marking the first jump as used leaves exactly one air jump available from the fall
            // state.
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.fallClip);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            monster.MakeFlash();
        }

        void ToRunState()
        {
            monster.currentState = monster.runState;
            anim.SetTrigger(monster.runClip);
        }

        public void FinishAnimationAttack()
        {
            // Grounded goes back to run; airborne and descending goes to fall; airborne and still
            // rising makes no transition.
            if (playerMovement.isGrounded)
            {
                ToRunState();
            }
            else
            {
                if (playerRigid2D.velocity.y < 0)
                {
                    ToFallState();
                }
            }
        }
    }
}
