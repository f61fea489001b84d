/*
 * Tracks a boss's health as a whole number and shows it as a fill bar and "current/max" text, and
 * the bar follows the boss on screen every frame. Each time the object is enabled, the maximum is
 * read from a per-stage list, and every write through CurrentHealth refreshes the bar and text.
 * MinusHeal removes one point per call. While health stays above zero it plays blood, sound and
 * the hit events; at zero or below it fires the death events and hides the bar. Game state changes
 * turn the collider off on LOSE and back on with RESUME or REBORN. CacheComponent must run before
 * Update or GenerateExplosionEffect, because bossTrans is set only there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Gameplay
{
    public class BossHealth : EnemyHealth
    {
        /// <summary>
        /// Set only by CacheComponent; Update and GenerateExplosionEffect both read it.
        /// </summary>
        private Transform bossTrans;
        public Transform healBarTrans;

        public Image valueBar;
        public Text valueText;
        public Image flashScreen;
        public List<GameObject> listBlood;

        public float offsetYPosition;

        public BoxCollider2D box2D;

        [SerializeField]
        private int maxHealth = 10;
        [SerializeField]
        private int currentHealth = 10;
        [SerializeField]
        private List<int> maxHealthStage = new List<int>(10);

        public void CacheComponent()
        {
            bossTrans = GetComponent<Transform>();
        }

        // Update is called once per frame
        void Update()
        {
            // Scales the boss's local position by 90 to place the bar, and adds offsetYPosition
            // before scaling; a boss at (2, 1) with offset 1.5 puts the bar at (180, 225, 0).
            healBarTrans.localPosition = new Vector3(bossTrans.localPosition.x*90, (bossTrans.localPosition.y+offsetYPosition) * 90, 0);
        }

        void OnEnable()
        {
            // Runs before subscribing, so health is reset to the stage maximum on every enable,
            // not only the first.
            SetHealthOnAppear();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        void OnDisable()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void OnDestroy() {
            // Also unsubscribes here; removing a handler that is no longer attached to a C# event
            // does nothing, so this and OnDisable can both run.
            GameStateManager.gameStateChanged -= GameStateCallback;
        }
        
        /// <summary>
        /// Turns on only the first inactive blood object in list order, then stops; when every one
        /// is already active, the call just vibrates.
        /// </summary>
        private void MakeBloodOnHitEffect()
        {
            SoundManager.Instance.Vibrate();
            for (int i = 0; i < listBlood.Count; i++)
            {
                if (!listBlood[i].activeSelf)
                {
                    listBlood[i].SetActive(true);

                    return;
                }
            }
        }

        void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.START:
                    break;
                case GameState.LOAD:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESUME:
                    box2D.enabled = true;
                    break;
                case GameState.WIN:
                    break;
                case GameState.LOSE:
                    box2D.enabled = false;
                    break;
                case GameState.ACTIVEATTACK:
                    break;
                case GameState.COMEINPORTAL:
                    break;
                case GameState.LEAVEPORTAL:
                    break;
                case GameState.REBORN:
                    // Reborn gives back one point of health.
                    CurrentHealth++;
                    // Re-enables the collider that LOSE turned off, so the boss can be hit again.
                    box2D.enabled = true;
                    break;
                case GameState.NEXTSTAGE:
                    break;
                case GameState.FINISHBOSS:
                    break;
                default:
                    break;
            }
        }

        public void SetHealthOnAppear()
        {
            StageManager stageManager = ComponentCacher.Instance.StageManager;
            // For example, CurrentStageData 3 reads maxHealthStage[2].
            maxHealth = maxHealthStage[stageManager.CurrentStageData - 1];
            
            // Goes through the property, so the bar and text show the full value right away.
            CurrentHealth = maxHealth;
        }

        public void SetBeginHealthBarValue(int beginValue)
        {
            // Sets only the maximum; bar and text keep the old ratio until the next write to
            // CurrentHealth.
            maxHealth = beginValue;
        }

        public int CurrentHealth
        {
            get
            {
                return currentHealth;
            }
            set
            {
                currentHealth = value;

                // Every assignment, including ++ and --, redraws the UI, so the displayed value
                // never lags the field.
                SetVisualCurrentHealth(value);
            }
        }

        private void SetVisualCurrentHealth(int value)
        {
            valueText.text = value.ToString() + "/" + maxHealth.ToString();
            // Float division avoids integer truncation; 3 of 10 gives a fill of 0.3.
            valueBar.fillAmount = (float)value / (float)maxHealth;
        }

        public void MinusHeal()
        {
            // Decrements through the property first, so the bar already shows the new value when
            // the branch below chooses hit or death.
            CurrentHealth--;
            if (currentHealth > 0)
            {
                MakeBloodOnHitEffect();
                SoundManager.Instance.MakeSFXEnemySound(1);

                // ueHitEnemy and ueEnemyDie are inherited from EnemyHealth and set in the
                // inspector.
                for (int i = 0; i < ueHitEnemy.Length; i++)
                {
                    ueHitEnemy[i].Invoke();
                }
            }
            else {
                for (int i = 0; i < ueEnemyDie.Length; i++)
                {
                    ueEnemyDie[i].Invoke();
                }

                healBarTrans.gameObject.SetActive(false);
            }
        }

        public void HitBySwipe()
        {
            MakeBloodOnHitEffect();
        }

        public void HideTheHealthBar()
        {
            healBarTrans.gameObject.SetActive(false);
        }
        
        public void GenerateExplosionEffect()
        {
            MakeFlashScreenEffect(0.5f);

            ComponentCacher.Instance.StuffGenerater.DoBossExploseEffect(bossTrans.position);
            // The clear effect plays only when StageManager.numberOfBoss is zero; the explosion
            // plays every time.
            if (ComponentCacher.Instance.StageManager.numberOfBoss == 0)
            {
                ComponentCacher.Instance.StuffGenerater.DoBossClearEffect(bossTrans.position);
            }
            SoundManager.Instance.Vibrate();
        }

        /// <summary>
        /// Snaps the overlay's alpha to 1 at once, holds it for 0.15 s, then fades it to 0 over
        /// duration and disables the image; with 0.5 the flash lasts about 0.65 s.
        /// </summary>
        public void MakeFlashScreenEffect(float duration)
        {
            flashScreen.enabled = true;

            flashScreen.DOFade(1f, 0f);
            flashScreen.DOFade(0f, duration).SetDelay(0.15f).OnComplete(()=> {
                flashScreen.enabled = false;
            });
        }

        public void SetActiveHealthBar()
        {
            healBarTrans.gameObject.SetActive(true);
        }
    }
}
