/*
 * Falling state of the monster state machine. It returns to running on landing, turns an attack
 * into the jump attack, and allows one more jump only while the second jump is unused. Like the
 * other states, it writes the shared jumped1 and jumped2 flags on StickmanController, which decide
 * how many jumps remain.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterFallState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterFallState(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Landing needs both grounded and a non-positive vertical speed, so touching ground
            // while still moving up does not count.
            if (playerMovement.isGrounded)
            {
                {
                    if (playerRigid2D.velocity.y <= 0)
                    {
                        ToRunState();
                    }
                }
            }
        }

        public void PointerDownAttack()
        {
            // Reset other condition to make attack be played
            anim.ResetTrigger(monster.fallClip);
            monster.ToJumpAttackState();
        }

        public void PointerDownJump()
        {
            // After running off a ledge, the run state leaves jumped1 true and jumped2 false, so
            // one air jump remains here; after a second jump this input is ignored.
            if (!stickmanController.jumped2)
            {
                // The body is made kinematic and back again right before the jump force is added,
                // as in every jump path of these states.
                playerRigid2D.isKinematic = true;
                playerRigid2D.isKinematic = false;

                playerMovement.AddForceOnJump();
                ToJump2State();
            }
        }

        public void ToJump2State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump2State;
        }

        public void ToRunState()
        {
            // Clearing both flags on landing restores the full double jump.
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.runClip);
            monster.currentState = monster.runState;
        }

        public void PointerEndDrag()
        {
        }

        public void FinishAnimationAttack()
        {
        }
    }
}
