/*
 * Magnet power-up that turns on the gold magnet effect and points gold attraction at the player
 * for a set duration. It starts either from Activate, which consumes the bought power-up and uses
 * PowerUpValue as the duration, or from picking up a MAGNET item, which uses the item's value.
 * Both paths end in Deactivate when the timer expires. Losing the run interrupts the effect and
 * kills the running timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay {
    public class ActivePowerUpMagnet : ActivePowerUp {
        [SerializeField] private Image imageCooldown;
        [SerializeField] private GameObject magnetButton;

        private Transform playerTrans;
        private PlayerGoldManager playerGoldManager;

        private void Awake() {
            GameplayItem.gotItem += GotItemCallback;
            if (durationSkillManager == null)
                durationSkillManager = (DurationSkillManager) FindObjectOfType(typeof(DurationSkillManager));

            GameStateManager.gameStateChanged += GameStateCallback;
            // The loop waits on playerTrans but also assigns playerGoldManager on every pass, so
            // both are set once the player is found; the handlers use both.
            StartCoroutine(CacheComponent());
        }

        private void OnDestroy() {
            GameplayItem.gotItem -= GotItemCallback;
            GameStateManager.gameStateChanged -= GameStateCallback;
        }


        public override void SetActiveTheSkill(PowerUpManager powerUpManager) {
            base.SetActiveTheSkill(powerUpManager);
        }

        private void GotItemCallback(EGameplayItem item, float value) {
            switch (item) {
                case EGameplayItem.MAGNET:
                    playerGoldManager.magnetEffect.SetActive(true);
                    durationSkillManager.MakeDurationEffect(EGameplayItem.MAGNET, skillIcon, value, Deactivate);
                    PlayerGoldManager.InvokeMagetAbility(playerTrans);
                    break;
            }
        }

        IEnumerator CacheComponent() {
            while (playerTrans == null) {
                yield return new WaitForSeconds(0.5f);
                playerTrans = ComponentCacher.Instance.PlayerTrans;
                playerGoldManager = ComponentCacher.Instance.PlayerGoldManager;
            }
        }

        public override void Activate() {
            base.Activate();
            //-->Active Gold Magnet Effect<--//
            playerGoldManager.magnetEffect.SetActive(true);

            //-->Start Duration Item Effect<--//
            durationSkillManager.MakeDurationEffect(EGameplayItem.MAGNET, skillIcon, PowerUpValue, Deactivate);
            magnetButton.SetActive(false);

            PlayerGoldManager.InvokeMagetAbility(playerTrans);
        }

        public override void Deactivate() {
            base.Deactivate();
            playerGoldManager.magnetEffect.SetActive(false);
            // Passing null undoes the earlier call that passed the player's transform.
            PlayerGoldManager.InvokeMagetAbility(null);
        }

        public override void SuddenInterrupt() {
            base.SuddenInterrupt();
            Deactivate();

            PlayerGoldManager.InvokeMagetAbility(null);
        }

        public override void OnSceneDestroy() {
            base.OnSceneDestroy();
            // Removes only the item handler; the game-state handler stays subscribed until
            // OnDestroy.
            GameplayItem.gotItem -= GotItemCallback;
        }

        /// <summary>
        /// On LOSE, the effect is ended first and then its MAGNET duration timer is killed.
        /// </summary>
        private void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.LOSE:
                    SuddenInterrupt();
                    durationSkillManager.KillPowerUpDurationSKill(EGameplayItem.MAGNET);
                    break;
            }
        }
    }
}
