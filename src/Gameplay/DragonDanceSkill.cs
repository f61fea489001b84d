/*
 * Sends two dragons across the screen for the skill's duration once the skill is triggered and
 * allowed, then calls them back. Activation starts both dragons and registers a duration effect.
 * The effect's end callback, DeactiveSkill, recalls the dragons and clears the in-use and strike
 * flags. A change to losing, entering a portal or finishing a boss, or the silent-shout callback,
 * cuts the skill short with the same recall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
    public class DragonDanceSkill : CharacterSkill {
        public PlayerHealth playerHealth;

        [SerializeField]
        private DragonController dragon1;
        [SerializeField]
        private DragonController dragon2;

        [SerializeField]
        private AudioSource asSFXDragon;

        #region INIT
        protected override void Awake() {
            base.Awake();
            AddListenerToSkillEvent(InvokeDragon);
            GameStateManager.gameStateChanged += GameStateCallback;
            // Init detaches each dragon from its parent and caches the camera; ActivateDragon
            // depends on both.
            dragon1.Init();
            dragon2.Init();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }
        #endregion

        void InvokeDragon() {
            if (CheckForValidToUseSkill()) {
                StartCoroutine(InvokeDragonCoroutine());
                playerInput.IsSkillInUse(true, skillNumber);
                // Static flag shared with the stickman code. It stays true for the whole skill and
                // is cleared by DeactiveSkill, SuddenInterruptSkill and SilentShoutCallback.
                StickmanController.isStrikeHit = true;
                if (SoundManager.Instance.soundOn) {
                    asSFXDragon.Play();
                }
            }
        }

        IEnumerator InvokeDragonCoroutine() {
            dragon1.ActivateDragon();
            dragon2.ActivateDragon();
            ShowCooldownUI();
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            yield return null;
        }

        void DeactiveSkill() {
            dragon1.DeactivateDragon();
            dragon2.DeactivateDragon();
            playerInput.IsSkillInUse(false, skillNumber);
            StickmanController.isStrikeHit = false;
            stickmanController.ExploseOnEndSkill();
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.LOSE:
                case GameState.COMEINPORTAL:
                case GameState.FINISHBOSS:
                // StopAllCoroutines stops only coroutines on this skill. The dragons' own entry
                // coroutines are stopped by DeactivateDragon.
                StopAllCoroutines();
                SuddenInterruptSkill();
                dragon1.DeactivateDragon();
                dragon2.DeactivateDragon();
                break;
                default:
                break;
            }
        }
        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            StickmanController.isStrikeHit = false;
        }

        /// <summary>
        /// Runs the same recall as DeactiveSkill, but only when this skill is the one in use, and
        /// without ExploseOnEndSkill.
        /// </summary>
        protected override void SilentShoutCallback(float duration) {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) {
                return;
            }
            durationSkillManager.KillCharacterDurationSkill();
            dragon1.DeactivateDragon();
            dragon2.DeactivateDragon();
            playerInput.IsSkillInUse(false, skillNumber);
            StickmanController.isStrikeHit = false;
        }
    }
}
