/*
 * Air attack state of the monster state machine. It has no per-frame logic and is left only
 * through a jump or through FinishAnimationAttack. A jump picks the first or second jump from the
 * shared jumped1 and jumped2 flags. When the attack animation finishes, the state lands into run
 * or drops into fall.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterJumpAttackState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJumpAttackState(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        /// <summary>
        /// Empty on purpose: leaving this state depends on jump input or on FinishAnimationAttack
        /// being called.
        /// </summary>
        public void Update()
        {
            
        }

        public void PointerDownAttack()
        {
            // Another attack restarts the air attack animation while staying in this state.
            monster.AirAttack();
        }

        public void PointerDownJump()
        {
            // If neither jump is used, this becomes the first jump; if only the first is used, the
            // second; if both are used, input does nothing.
            if (!stickmanController.jumped1)
            {
                playerRigid2D.isKinematic = true;
                playerRigid2D.isKinematic = false;

                // The force is added straight from playerMovement.jumpForce here, not through
                // AddForceOnJump as in the other states.
                playerRigid2D.AddForce(playerMovement.jumpForce);
                ToJump1State();
            }
            else
            {
                if (!stickmanController.jumped2)
                {
                    playerRigid2D.isKinematic = true;
                    playerRigid2D.isKinematic = false;

                    playerRigid2D.AddForce(playerMovement.jumpForce);
                    ToJump2State();
                }
            }
        }

        public void ToJump1State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump1State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToJump2State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump2State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }
        
        public void ToFallState()
        {
            anim.SetTrigger(monster.fallClip);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            monster.MakeFlash();
        }

        public void FinishAnimationAttack()
        {
            // Example: finishing while grounded with vertical speed 2 goes to fall, and the fall
            // state's Update then switches to run once speed drops to 0 or below.
            if (playerMovement.isGrounded)
            {
                if (playerRigid2D.velocity.y <= 0)
                {
                    ToRunState();
                    return;
                }
            }
            ToFallState();
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.runClip);
            monster.currentState = monster.runState;
        }
    }
}
