/*
 * Boss attack that fades the boss out, teleports it beside the player for a melee strike, then
 * fades out again and reappears at a random idle spot. The hitbox is off while the boss is hidden
 * or fading and on only while it is visible. The boss state is set to none for the whole sequence
 * and back to idle only at the end. isAttacking stays true through the final random cooldown.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class FlashAttack : BossAttack
    {
        public BoxCollider2D box2D;
        public Vector2 offsetMelee = new Vector2(-2, 0);
        public float delayToIdle = 2f;
        public float fadeTime = 0.1f;
        public float disappearTime = 0.5f;
        
        private int fadeInClip = Animator.StringToHash("Fade In");
        private int fadeOutClip = Animator.StringToHash("Fade Out");
        private int flashAtkClip = Animator.StringToHash("FlashAtk");

        protected override void Awake()
        {
            base.Awake();
        }

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.currentState = bossController.noneState;
            box2D.enabled = false;
            bossController.anim.SetTrigger(fadeOutClip);
            yield return new WaitForSeconds(fadeTime);
            // Parking the boss far below the view keeps it out of sight while it is invisible.
            trans.localPosition = new Vector3(0, -100, 10);
            yield return new WaitForSeconds(disappearTime);
            // This uses world rather than local position, so the boss lands offsetMelee from the
            // player, e.g. 2 units to the player's left with the default (-2, 0).
            trans.position = new Vector3(bossController.playerTrans.position.x + offsetMelee.x, bossController.playerTrans.position.y + offsetMelee.y, 0);
            bossController.anim.SetTrigger(fadeInClip);
            yield return new WaitForSeconds(fadeTime);
            box2D.enabled = true;
            bossController.anim.SetTrigger(flashAtkClip);
            yield return new WaitForSeconds(delayToIdle);
            box2D.enabled = false;
            bossController.anim.SetTrigger(fadeOutClip);
            yield return new WaitForSeconds(fadeTime);
            trans.localPosition = new Vector3(0, -30, 0);
            yield return new WaitForSeconds(disappearTime);
            bossController.anim.SetTrigger(fadeInClip);
            trans.localPosition = new Vector3(UnityEngine.Random.Range(bossController.idleXArea.x, bossController.idleXArea.y),
                UnityEngine.Random.Range(bossController.idleYArea.x, bossController.idleYArea.y),10);
            yield return new WaitForSeconds(fadeTime);
            box2D.enabled = true;
            bossController.SetNewIdlePosition();
            // Idle resumes after a fresh idle position is chosen and before the cooldown, so the
            // boss idles during the wait while isAttacking is still true.
            bossController.currentState = bossController.idleState;
            yield return new WaitForSeconds(UnityEngine.Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
            bossController.isAttacking = false;
        }
    }
}
