/*
 * Pet skill that repeatedly fires a bullet at the first living enemy ahead of the fire point. A
 * bullet sitting at the world origin counts as idle. The loop waits for that, picks a target,
 * flies the bullet there, enables box2D for 0.2 s, hides the bullet, waits DelayActivate and parks
 * it back at the origin. Reborn or portal exit restarts the loop; lose or portal entry stops it
 * and hides the bullet.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
    public class PetFireSkill : PetSkill
    {
        public Transform fireBullet;
        public Transform firePosition;
        public float speed;
        private Vector3 target;
        StuffGenerator stuffGenerateor;
        public BoxCollider2D box2D;

        void Awake()
        {
            stuffGenerateor = ComponentCacher.Instance.StuffGenerater;
            GameStateManager.gameStateChanged += GameStateCallback;
            // Detaching keeps the bullet from following the pet, and the zero position marks it as
            // ready to fire.
            fireBullet.parent = null;
            fireBullet.position = Vector3.zero;
            ActivateSkill();
        }
        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;    
        }

        void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.REBORN:
                case GameState.COMEOUTPORTAL:
                    ActivateSkill();
                    break;
                case GameState.LOSE:
                case GameState.COMEINPORTAL:
                    StopAllCoroutines();
                    fireBullet.gameObject.SetActive(false);
                    break;
            }
        }
        public override void ActivateSkill()
        {
            fireBullet.position = Vector3.zero;
            StartCoroutine(DoFireBullet());
        }
        IEnumerator DoFireBullet()
        {
            while (true)
            {
                yield return new WaitUntil(() => fireBullet.position == Vector3.zero);
                target = DetermineTarget();
                // Vector3.zero also means "no target"; the bullet is still at the origin, so the
                // loop simply tries again on a later frame.
                if (target == Vector3.zero)
                {
                    continue;
                }
                box2D.enabled = false;
                fireBullet.position = firePosition.position;
                fireBullet.gameObject.SetActive(true);
                // While MoveTowards pulls the bullet toward the target, it also drifts upward in
                // its own frame at a fifth of its speed. For example, speed 10 gives 2 units/s of
                // drift.
                float moveUpSpeed = speed * 0.2f;
                // Only the x distance ends the flight, with a tolerance of 0.1, so the upward
                // drift cannot prevent arrival.
                while(RangeToTarget() > 0.1f)
                {
                    fireBullet.position = Vector3.MoveTowards(fireBullet.position, target, speed * Time.deltaTime);
                    fireBullet.Translate(Vector3.up * moveUpSpeed * Time.deltaTime);
                    yield return null;
                }
                StickmanController.BladeNumber = 3;
                box2D.enabled = true;
                yield return new WaitForSeconds(0.2f);
                fireBullet.gameObject.SetActive(false);
                yield return new WaitForSeconds(DelayActivate);
                fireBullet.position = Vector3.zero;
            }
        }
        Vector3 DetermineTarget()
        {
            if (stuffGenerateor.aliveEnemy.Count > 0)
            {
                for (int i = 0; i < stuffGenerateor.aliveEnemy.Count; i ++)
                {
                    // Enemies are checked in list order. The first one whose x lies strictly
                    // between the fire point and 8 units beyond it is aimed at, 0.5 above its
                    // position.
                    if (stuffGenerateor.aliveEnemy[i].position.x < (firePosition.position.x + 8f)) {
                        if (stuffGenerateor.aliveEnemy[i].position.x > firePosition.position.x)
                        {
                            return new Vector3(stuffGenerateor.aliveEnemy[i].position.x, stuffGenerateor.aliveEnemy[i].position.y + 0.5f, 0f);
                        }
                    }
                }
            }
            return Vector3.zero;
        }
        float RangeToTarget()
        {
            return Mathf.Abs(target.x - fireBullet.position.x);
        }
    }
}
