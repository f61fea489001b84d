/*
 * Counts enemy kills that come close together and awards growing score bonuses for multi-kills.
 * Kill events are listened to only between START and LOSE. Each kill restarts a countdown of
 * delayCount seconds and enables Update, and when the countdown runs out the chain is scored and
 * cleared. Combo bonuses from outside come in through BonusOnCombo and use the same bonus text
 * display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Gameplay
{
    public class MultiKillCounter : MonoBehaviour
    {
        public GameObject multiKillBonus;

        public float delayCount;
        float currentTimer;
        int killed = 0;
        public List<SMultiKill> listMultiKillImage;
        public List<MultiKillScreen> listMultiKillScreen;

        PlayerScoreManager playerScoreManager;

        public UnityEngine.UI.Text textBonus;

        private float runtimeScoreBonusFactor;

        // Use this for initialization
        void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        /// <summary>
        /// Polls once a second until ComponentCacher has a PlayerScoreManager, then copies the
        /// static score factor for BonusOnCombo to use.
        /// </summary>
        IEnumerator Start()
        {
            while(playerScoreManager == null)
            {
                yield return new WaitForSeconds(1.0f);
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
            }
            runtimeScoreBonusFactor = PlayerScoreManager.runtimeScoreBonusFactor;
        }


        void GameStateCallback(GameState gameState)
        {
            switch(gameState)
            {
                case GameState.START:
                    EnemyController.enemyKilled += EnemyKilledCallback;
                break;

                case GameState.LOSE:
                    EnemyController.enemyKilled -= EnemyKilledCallback;
                break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Update runs only after a kill has enabled it, so this counts down from delayCount;
            // with delayCount 1, for example, kills 0.6 s apart keep one chain going.
            currentTimer -= Time.deltaTime;
            if (currentTimer < 0)
            {
                ShowKilledCount();
                killed = 0;
                this.enabled = false;
            }
        }

        void OnDestroy()
        {
            EnemyController.enemyKilled -= EnemyKilledCallback;
            GameStateManager.gameStateChanged -= GameStateCallback;
        }




        void EnemyKilledCallback()
        {
            currentTimer = delayCount;
            killed++;
            this.enabled = true;
        }

        /// <summary>
        /// A single kill earns nothing. Counts above 6 are clamped to 6, so the index runs from 0
        /// to 4, and listMultiKillScreen needs five entries to cover it.
        /// </summary>
        void ShowKilledCount()
        {
            if (killed < 2)
            {
                return;
            }

            if (killed > 6)
            {
                killed = 6;
            }

            BonusOnMultiKill();

            listMultiKillScreen[killed - 2].MakeEffect();
            
            SoundManager.Instance.MakeSFXMultiKillSound(killed - 2);
        }

        void BonusOnMultiKill()
        {
            // The bonus is killed*(killed-1)*500 times the static factor as read now: at factor 1,
            // 2 kills give 1000, 3 give 3000 and 6 give 15000.
            int scoreBonus = (killed * (killed - 1) * 500) * PlayerScoreManager.runtimeScoreBonusFactor;
            // Switching the bonus object off and then on makes it go through activation again even
            // if it is already showing.
            multiKillBonus.SetActive(false);

            try
            {
                playerScoreManager.KillingPoint += scoreBonus;
            }
            catch
            {
                // If the cached score manager cannot be used, it is fetched again from
                // ComponentCacher and the add is retried.
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
                playerScoreManager.KillingPoint += scoreBonus;
            }

            textBonus.text = scoreBonus.ToString();

            multiKillBonus.SetActive(true);
            
        }

        public void BonusOnCombo(int comboCount)
        {
            

            // Uses the factor copied in Start; for example, comboCount 4 with factor 1.5 gives
            // 6000.
            int scoreBonus = (int)(comboCount * 1000 * runtimeScoreBonusFactor);
            multiKillBonus.SetActive(false);

            try
            {
                playerScoreManager.KillingPoint += scoreBonus;
            }
            catch
            {
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
                playerScoreManager.KillingPoint += scoreBonus;
            }

            textBonus.text = scoreBonus.ToString();

            multiKillBonus.SetActive(true);
        }

        [System.Serializable]
        public struct SMultiKill
        {
            public UnityEngine.UI.Image imageMultiKill;
            public RectTransform rectTrans;
        }
    }
}
