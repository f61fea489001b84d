/*
 * Boss attack that throws a boomerang out across the screen and brings it back to the boss.
 * MakeAttack only fires the Throw trigger and waits the cooldown. ThrowTheBoomerang, which is
 * public and not called here, places and launches it. Its MoveTheBoomerang coroutine clears
 * isAttacking once the boomerang returns. The boomerang lives under the camera, so every position
 * and target here is camera-local.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class Boomerang : BossAttack
    {
        public Transform transBoomerang;
        public float throwSpeed;
        public Vector2 offsetThrow;
        public float boomerangIdleDuration;
        private Vector3 moveTarget;

        private int throwClip = Animator.StringToHash("Throw");

        protected override void Awake()
        {
            base.Awake();
            transBoomerang.parent = Camera.main.transform;
        }

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.anim.SetTrigger(throwClip);
            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
        }

        public void ThrowTheBoomerang()
        {
            transBoomerang.localPosition = new Vector3(trans.localPosition.x + offsetThrow.x, trans.localPosition.y + offsetThrow.y, 0);
            transBoomerang.gameObject.SetActive(true);
            StartCoroutine(MoveTheBoomerang());
        }

        private IEnumerator MoveTheBoomerang()
        {
            // The outward target is x = -8 at the player's height relative to the camera;
            // RangeToTarget checks only x, so y and z just steer MoveTowards.
            moveTarget = new Vector3(-8, bossController.playerTrans.position.y - bossController.transCam.position.y, 10);
            float verticalSpeed = throwSpeed * 0.15f;
            while (RangeToTarget() > 0.3f)
            {
                transBoomerang.localPosition = Vector3.MoveTowards(transBoomerang.localPosition, moveTarget, throwSpeed * Time.deltaTime);
                // The extra upward drift (15% of throwSpeed, e.g. 1.5 for a speed of 10) bends the
                // path upward on the way out; the return loop drifts downward instead.
                transBoomerang.Translate(Vector3.up * verticalSpeed * Time.deltaTime);
                yield return null;
            }
            yield return new WaitForSeconds(boomerangIdleDuration);
            // The boomerang waits boomerangIdleDuration at the far point, then heads for one unit
            // above the boss.
            moveTarget = new Vector3(trans.localPosition.x, trans.localPosition.y + 1, 10);
            verticalSpeed = throwSpeed * 0.15f;
            while (RangeToTarget() > 0.2f)
            {
                transBoomerang.localPosition = Vector3.MoveTowards(transBoomerang.localPosition, moveTarget, throwSpeed * Time.deltaTime);
                transBoomerang.Translate(Vector3.down * verticalSpeed * Time.deltaTime);
                // Recomputing the target every frame makes the return track the boss if it moves
                // meanwhile.
                moveTarget = new Vector3(trans.localPosition.x, trans.localPosition.y + 1, 10);
                yield return null;
            }
            transBoomerang.gameObject.SetActive(false);
            bossController.isAttacking = false;
        }

        private float RangeToTarget()
        {
            return Mathf.Abs(moveTarget.x - transBoomerang.localPosition.x);
        }
    }
}
