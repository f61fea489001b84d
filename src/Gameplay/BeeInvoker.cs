/*
 * Runs a boss attack that plays the attack animation and then sends pooled bees across the screen
 * in waves. Awake re-parents every bee to the main camera once, and MakeAttack reuses whichever
 * bees are inactive, so the pool size caps how many fly at once. The boss controller's isAttacking
 * stays true until the final random cooldown ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class BeeInvoker : BossAttack
    {
        public List<LittleBee> listBee;
        public int numberOfInvokedBee;
        public int attackTimeMin = 1, attackTimeMax = 2;
        public float delayEachAttack = 1f;
        public float delayInvokeBee = 0.25f;
     
        protected override void Awake()
        {
            base.Awake();
            for (int i = 0; i < listBee.Count; i++)
            {
                listBee[i].SetParent();
            }
        }
        

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            // Random.Range with int arguments excludes the upper bound, hence the +1; with min 1
            // and max 2 this yields 1 or 2 waves.
            int attackTime = Random.Range(attackTimeMin, attackTimeMax + 1);
            while (attackTime > 0)
            {
                bossController.anim.SetTrigger(atkClip);
                yield return new WaitForSeconds(1f);
                for (int i = 0; i < numberOfInvokedBee; i++)
                {
                    yield return new WaitForSeconds(delayInvokeBee);
                    for (int j = 0; j < listBee.Count; j++)
                    {
                        if (!listBee[j].gameObject.activeSelf)
                        {
                            // Bee i flies at camera-local height -2.1 + i, e.g. three bees at
                            // -2.1, -1.1 and -0.1; if every bee is active, that slot sends none.
                            listBee[j].Attack(-2.1f + i);
                            break;
                        }
                    }
                }
                attackTime--;
                yield return new WaitForSeconds(delayEachAttack);
            }
            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
            bossController.isAttacking = false;
        }

      
    }
}
