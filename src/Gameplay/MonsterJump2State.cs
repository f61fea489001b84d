/*
 * Second-jump state of the monster state machine. Both jumps are spent, so jump input is ignored.
 * An attack enters the jump-attack state, and once vertical speed turns negative the state moves
 * to run or fall depending on whether the player is grounded.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterJump2State : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJump2State(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // While rising, nothing changes; a descent picks run when grounded and fall otherwise.
            if (playerMovement.isGrounded)
            {
                if (playerRigid2D.velocity.y < 0)
                {
                    ToRunState();
                }
            }
            else
            {
                if (playerRigid2D.velocity.y < 0)
                {
                    ToFallState();
                }
            }
        }

        public void PointerDownAttack()
        {
            monster.ToJumpAttackState();
        }

        /// <summary>
        /// Both jumps are used, so a third jump is not allowed here.
        /// </summary>
        public void PointerDownJump()
        {

        }

        public void ToFallState()
        {
            anim.SetTrigger(monster.fallClip);
            monster.currentState = monster.fallState;
        }

        public void ToRunState()
        {
            // Landing clears both jump flags so the next jump is a first jump again.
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
