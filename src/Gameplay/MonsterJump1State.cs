/*
 * First-jump state of the monster state machine. It falls back to the fall state as soon as
 * vertical speed turns negative. A further jump is always the second jump and leads to Jump2.
 * Attacks play the air attack without leaving the state, and a swipe triggers the flash.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterJump1State : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJump1State(MonsterController monsterController, PlayerMovement playerMovement, Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Any downward speed switches to fall, grounded or not.
            if (playerRigid2D.velocity.y < 0)
            {
                ToFallState();
            }
            else
            {
                if (playerMovement.isGrounded)
                {
                    if (playerRigid2D.velocity.y < 0)
                    {
                        ToRunState();
                    }
                }
            }
        }

        public void PointerDownAttack()
        {
            // AirAttack plays the jump-attack animation but keeps this state current, unlike Fall
            // and Jump2, which enter the jump-attack state.
            monster.AirAttack();
        }

        /// <summary>
        /// No flag check is needed: being in this state means only the first jump is used, so this
        /// input is always the second jump.
        /// </summary>
        public void PointerDownJump()
        {
            playerRigid2D.isKinematic = true;
            playerRigid2D.isKinematic = false;
            playerMovement.AddForceOnJump();

            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;

            ToJump2State();
        }

        public void ToJump2State()
        {
            anim.SetTrigger(monster.jumpClip);
            monster.currentState = monster.jump2State;
            // Entering the second jump from here plays player sound 2, the same sound the attack
            // states use for their jump transitions.
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToFallState()
        {
            anim.SetTrigger(monster.fallClip);
            monster.currentState = monster.fallState;
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.SetTrigger(monster.runClip);
            monster.currentState = monster.runState;
        }

        public void PointerEndDrag()
        {
            // The flash coroutine runs on MonsterController, not on this plain state object.
            monster.MakeFlash();
        }

        public void FinishAnimationAttack()
        {
        }
    }
}
