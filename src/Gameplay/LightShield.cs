/*
 * Shield skill. When its input event fires and the base checks pass, it marks the skill in use,
 * shows the shield and makes the player unhittable. It also starts both the cooldown UI and a
 * duration effect whose end callback, DeactiveSkill, undoes those steps and triggers the
 * stickman's end-of-skill explosion. Portal entry and reborn cut the cooldown UI short, and a
 * silent shout ends an active shield early.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class LightShield : CharacterSkill
    {
        public PlayerHealth playerHealth;
        public GameObject shieldEffect;

        protected override void Awake()
        {
            base.Awake();
            AddListenerToSkillEvent(InvokeShield);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void InvokeShield()
        {
            if (CheckForValidToUseSkill())
            {
                StartCoroutine(InvokeShieldCoroutine());
                // The in-use flag is set after StartCoroutine, but the coroutine body up to its
                // first yield has already run by then.
                playerInput.IsSkillInUse(true, skillNumber);
            }
        }

        private IEnumerator InvokeShieldCoroutine()
        {
            shieldEffect.SetActive(true);
            playerHealth.MakeCharacterCanBeHit(false);

            ShowCooldownUI();
            // Cooldown starts at activation, so it counts down alongside the shield duration
            // rather than after it.
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            
            // Only wait for the first effect, next effect should be handle in DurationSkillManager
            yield return null;
        }

        private void DeactiveSkill()
        {
            shieldEffect.SetActive(false);
            playerHealth.MakeCharacterCanBeHit(true);
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
        }
        
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                // Only portal entry hides the shield effect; reborn only stops coroutines and
                // resets the cooldown UI.
                case GameState.COMEINPORTAL:
                    StopAllCoroutines();
                    SuddenInterruptSkill();
                    shieldEffect.SetActive(false);
                    break;
                case GameState.REBORN:
                    StopAllCoroutines();
                    SuddenInterruptSkill();
                    break;
                default:
                    break;
            }
        }
        
        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
        }

        protected override void SilentShoutCallback(float duration)
        {
            // Don't change the order of these code
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }

            // The in-use check above has to read the flag before IsSkillInUse(false) clears it.
            // Unlike DeactiveSkill, this path does not call ExploseOnEndSkill.
            durationSkillManager.KillCharacterDurationSkill();

            shieldEffect.SetActive(false);
            playerInput.IsSkillInUse(false, skillNumber);
            playerHealth.MakeCharacterCanBeHit(true);
        }
    }
}
