/*
 * Running state of the monster state machine. It starts the first jump, turns an attack into the
 * run-attack state, and switches to fall when the player leaves the ground moving down. In that
 * case the first jump is counted as used, so one air jump remains.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterRunState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterRunState(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Descending while on ground keeps the run state; only an airborne descent, such as
            // running off a ledge, switches to fall.
            if (playerRigid2D.velocity.y < 0)
            {
                if (!playerMovement.isGrounded)
                {
                    ToFallState();
                }
            }
        }

        public void PointerDownAttack()
        {
            monster.ToRunAttackState();
        }

        public void PointerDownJump()
        {
            playerRigid2D.isKinematic = true;
            playerRigid2D.isKinematic = false;
            playerMovement.AddForceOnJump();
            // jumped2 is reset explicitly so the second jump is available from Jump1.
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;

            ToJump1State();
        }

        /// <summary>
        /// Unlike the run-attack state's ToJump1State, this transition plays no jump sound.
        /// </summary>
        public void ToJump1State()
        {
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump1State;
        }

        public void ToFallState()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.fallClip);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            
            // The flash is started through MonsterController, which owns the coroutine.
            monster.MakeFlash();
        }

        public void FinishAnimationAttack()
        {
        }
    }
}
