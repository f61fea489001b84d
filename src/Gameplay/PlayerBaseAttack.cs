using UnityEngine;
using DG.Tweening;

namespace Gameplay
{
    /// <summary>
    /// Class control player base attack skill
    /// </summary>
    public class PlayerBaseAttack : CharacterSkill
    {
        private Tweener tweenerCooldown;

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            GameStateManager.gameStateChanged += GameStateCallback;
        }

        /// <summary>
        /// Callback when game state changes
        /// </summary>
        /// <param name="gameState"></param>
        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.COMEINPORTAL:
                case GameState.START:
                    // Reloads skill data on entering a portal as well as at stage start.
                    GetSkillData();
                    break;
                case GameState.FINISHBOSS:
                    // The attack button stays unwired from FINISHBOSS until BOSSEXPLOSE adds the
                    // listener back.
                    playerInput.RemoveCharacterAttackListener();
                    break;
                case GameState.BOSSEXPLOSE:
                    SetPlayerAttackListener();
                    break;
                default:
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        /// <summary>
        /// user use base attack
        /// </summary>
        private void BaseAttack()
        {
            if (CheckForValidToAttack())
            {
                playerInput.HitAttack();
            }
        }

        /// <summary>
        /// Check if user can base attack
        /// </summary>
        /// <returns></returns>
        public bool CheckForValidToAttack()
        {
            // Attack is allowed only once the cooldown fill is back at exactly 0. This relies on
            // the fill tween finishing at its end value of 0.
            return imageCooldown.fillAmount == 0;
        }

        /// <summary>
        /// Show cooldown UI
        /// </summary>
        /// <returns></returns>
        public override void ShowCooldownUI()
        {
            // Setting the fill to 1 first blocks attacks straight away. The tween then returns it
            // to 0 over `cooldown` seconds.
            imageCooldown.fillAmount = 1;
            tweenerCooldown = imageCooldown.DOFillAmount(0f, cooldown);
        }

        /// <summary>
        /// Set player attack when hold on button base attack
        /// </summary>
        public void SetPlayerAttackListener()
        {
            playerInput.AddCharacterAttackListener(BaseAttack);
        }

        /// <summary>
        /// Override base attack cooldown
        /// </summary>
        /// <param name="tempCD"></param>
        public void OverrideAttackCooldown(float tempCD)
        {
            // Only cooldowns started after this call use the new value. A tween already running
            // keeps its length.
            cooldown = tempCD;
        }

        /// <summary>
        /// Lock base attack
        /// </summary>
        /// <param name="isLocked"></param>
        public void LockBaseAttack(bool isLocked)
        {
            if (isLocked)
            {
                imageCooldown.fillAmount = 1f;

                // Killing the tween without completing it leaves the fill at 1, so attacks stay
                // blocked. Unlocking sets the fill to 0, which allows an attack at once.
                if (tweenerCooldown != null)
                    tweenerCooldown.Kill(false);
            }
            else
                imageCooldown.fillAmount = 0f;
        }
    }
}
