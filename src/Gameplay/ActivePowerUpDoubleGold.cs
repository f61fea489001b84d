/*
 * Double-gold power-up. Activating it hides its button, starts a timed effect lasting PowerUpValue
 * and sets the gold bonus factor to 2. When the timer ends, Deactivate resets the factor to 1.
 * Picking up a DUALGOLD item during play starts the same timed effect using the item's value, with
 * the same Deactivate at its end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay {
    public class ActivePowerUpDoubleGold : ActivePowerUp {
        [SerializeField] private Image imageCooldown;
        [SerializeField] private GameObject doubleGoldButton;

        private PlayerGoldManager playerGoldManager;

        private void Awake() {
            GameplayItem.gotItem += GotItemCallback;
            if (durationSkillManager == null)
                durationSkillManager = (DurationSkillManager) FindObjectOfType(typeof(DurationSkillManager));
            // Looks up the gold manager every half second until it is found. Activate and
            // Deactivate dereference it, so they need this lookup to have finished first.
            StartCoroutine(CacheComponent());
        }

        private void OnDestroy() {
            GameplayItem.gotItem -= GotItemCallback;
        }

        private void GotItemCallback(EGameplayItem item, float value) {
            switch (item) {
                case EGameplayItem.DUALGOLD:
                    durationSkillManager.MakeDurationEffect(EGameplayItem.DUALGOLD, skillIcon, value, Deactivate);
                    break;
            }
        }

        public override void SetActiveTheSkill(PowerUpManager powerUpManager) {
            base.SetActiveTheSkill(powerUpManager);
        }

        IEnumerator CacheComponent() {
            while (playerGoldManager == null) {
                yield return new WaitForSeconds(0.5f);
                playerGoldManager = ComponentCacher.Instance.PlayerGoldManager;
            }
        }

        public override void Activate() {
            base.Activate();
            doubleGoldButton.SetActive(false);
            // Deactivate is passed as the timer's end callback, so the bonus lasts only as long as
            // the duration effect.
            durationSkillManager.MakeDurationEffect(EGameplayItem.DUALGOLD, skillIcon, PowerUpValue, Deactivate);
            playerGoldManager.RuntimeBonusFactor = 2f;
        }

        public override void Deactivate() {
            base.Deactivate();
            playerGoldManager.RuntimeBonusFactor = 1f;
        }

        /// <summary>
        /// Ends the effect at once by running the same reset the timer would run at its end.
        /// </summary>
        public override void SuddenInterrupt() {
            base.SuddenInterrupt();
            Deactivate();
        }

        public override void OnSceneDestroy() {
            base.OnSceneDestroy();
        }
    }
}
