/*
 * Handles a regular enemy's life cycle. InitClone caches the camera and generator and fires the
 * init events. Each enable resets the flags and starts a poll that, every 0.3 s, checks whether
 * the enemy is more than 10 units left of the camera and then hides it and removes it from the
 * generator's alive list. Die runs once per life: it picks a death animation from the static
 * BladeNumber, fires the death events, removes the enemy from the alive list and raises the static
 * enemyKilled event. Attack triggers at most once per life, and entering a portal hides the enemy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Gameplay
{
    public class EnemyController : MonoBehaviour
    {

        public delegate void EnemyKilled();
        public static event EnemyKilled enemyKilled;

        bool dead;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Transform trans;
        private Transform transCamera;

        private StuffGenerator stuffGenerator;
        public UnityEvent[] ueEnemyDie;
        public UnityEvent[] initedEvent;

        public GameObject bloodEffect;
        public GameObject hardBloodEffect;

        private bool canAttack = true;

        /// <summary>
        /// Animator hashes are computed once per instance and reused by Attack and Die.
        /// </summary>
        int atkClip = Animator.StringToHash("Atk");
        int dieClip1 = Animator.StringToHash("Die 1");
        int dieClip2 = Animator.StringToHash("Die 2");
        int dieClip3 = Animator.StringToHash("Die 3");

        void Awake()
        {
            // Subscribed in Awake and removed only in OnDestroy, so disabled enemies still receive
            // state changes.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        public void InitClone()
        {
            transCamera = ComponentCacher.Instance.CameraTrans;
            stuffGenerator = ComponentCacher.Instance.StuffGenerater;
            for (int i = 0; i < initedEvent.Length; i++)
            {
                initedEvent[i].Invoke();
            }
        }

        public void KeepGameObjectAlive()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnEnable()
        {
            dead = false;
            canAttack = true;

            // StartCoroutine runs the first loop check at once, so transCamera must already be set
            // by InitClone when this enable happens.
            StartCoroutine(DeactiveOnPassScreen());
        }

        void OnDisable()
        {
            // Stops the off-screen poll, so a disabled enemy is not checked or removed again until
            // it is re-enabled.
            StopAllCoroutines();
        }

        IEnumerator DeactiveOnPassScreen()
        {
            while (trans.position.x > transCamera.position.x - 10f)
                yield return new WaitForSeconds(0.3f);
            gameObject.SetActive(false);
            RemoveFromAliveList();
        }

        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void OnLevelWasLoaded()
        {
            // Any scene load hides the enemy; together with KeepGameObjectAlive, this leaves a
            // kept enemy inactive but not destroyed.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Performs the same off-screen check as the coroutine once, without waiting.
        /// </summary>
        void DeActiveOnPassScreen()
        {
            if (trans.position.x < transCamera.position.x - 10f)
            {
                gameObject.SetActive(false);
                RemoveFromAliveList();
            }
        }

        void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    break;
                case GameState.LOAD:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESUME:
                    break;
                case GameState.WIN:
                    break;
                case GameState.LOSE:
                    break;
                case GameState.ACTIVEATTACK:
                    break;
                case GameState.COMEINPORTAL:
                    gameObject.SetActive(false);
                    break;
                case GameState.LEAVEPORTAL:
                    break;
                case GameState.REBORN:
                    break;
                case GameState.NEXTSTAGE:
                    break;
                case GameState.FINISHBOSS:
                    break;
                default:
                    break;
            }
        }

        public void Attack()
        {
            if (canAttack)
            {
                anim.SetTrigger(atkClip);
                canAttack = false;
            }
        }

        public void Die()
        {
            if (dead)
                return;

            // Only BladeNumber 1 to 3 picks a death animation; MeteorSkill and ThunderStormSkill
            // set 3 or 4, and with 4 no trigger fires, although the rest of Die still runs.
            switch (StickmanController.BladeNumber)
            {
                case 1:
                    anim.SetTrigger(dieClip1);
                    break;
                case 2:
                    anim.SetTrigger(dieClip2);
                    break;
                case 3:
                    anim.SetTrigger(dieClip3);
                    break;
                default:
                    break;
            }

            for (int i = 0; i < ueEnemyDie.Length; i++)
            {
                ueEnemyDie[i].Invoke();
            }
            SoundManager.Instance.MakeSFXEnemySound(1);

            // Setting dead makes further Die calls return at once until OnEnable clears it.
            dead = true;
            canAttack = false;
            RemoveFromAliveList();

            if (enemyKilled != null) enemyKilled();
            SoundManager.Instance.Vibrate();
        }

        public void RemoveFromAliveList()
        {
            stuffGenerator.RemoveAliveEnemy(trans);
        }

        public void MakeBloodEffect()
        {
            // The static isStrikeHit, set by the skills, chooses the heavier blood effect.
            if (StickmanController.isStrikeHit)
            {
                hardBloodEffect.SetActive(true);
            }
            else {
                bloodEffect.SetActive(true);
            }
        }
    }
}
