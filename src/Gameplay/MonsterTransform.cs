/*
 * Skill that turns the player into a monster form for the skill duration. Activation makes the
 * player unhittable and swaps the animator, then after 0.5 s swaps the models and controllers,
 * speeds up the game, overrides the base attack cooldown and starts the cooldown UI and duration
 * effect. DeactiveSkill, a silent shout or a portal or boss-end state leads back to the character
 * form through TransformToNormal or OnComingInPortal. These paths restore the animator, controls,
 * speed, hittability and base attack data in their own order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class MonsterTransform : CharacterSkill
    {
        /// <summary>
        /// This replaces the base attack cooldown only while transformed; GetSkillData on the base
        /// attack re-reads it afterwards.
        /// </summary>
        [Header("Override Attack Cooldown")]
        [SerializeField]
        private float overrideBaseAttackCooldown;

        GameStateManager gameStateManager;

        Animator animMonster;
        /// <summary>
        /// This is passed to InvokeSpeedyEvent on transform; transforming back passes 1.0.
        /// </summary>
        public float speedUpFactor;

        public ParticleSystem fxTransform;
        public List<AudioSource> asSFXStepBull;

        public GameObject characterModel;

        public PlayerMovement playerMovement;
        public MonsterController monsterController;

        public PlayerHealth playerHealth;

        protected override void Awake()
        {
            base.Awake();
            CacheComponent();

            AddListenerToSkillEvent(TransformToMonster);

            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void CacheComponent()
        {
            // A child named "Monster Model" with an Animator must exist under this object.
            animMonster = transform.FindChild("Monster Model").GetComponent<Animator>();
            gameStateManager = ComponentCacher.Instance.GameStateManager;
        }

        private void TransformToMonster()
        {
            if (CheckForValidToUseSkill())
            {
                StartCoroutine(TransformerCoroutine());
                playerInput.IsSkillInUse(true, skillNumber);
            }
        }

        private System.Collections.IEnumerator TransformerCoroutine()
        {
            // Hittability and the animator change before the 0.5 s wait, while the model swap
            // happens after it.
            playerHealth.MakeCharacterCanBeHit(false);
            playerMovement.GetAnimatorComponent(animMonster.gameObject);
            fxTransform.Play();
            SoundManager.Instance.MakeSFXPlayerSound(5);
            
            yield return new WaitForSeconds(0.5f);
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            // The character is switched off first, then the monster. Enabling MonsterController
            // runs its OnEnable, which picks run or fall and takes over swipe input from
            // StickmanController.
            SetCharacterModelActivitive(false);
            SetMonsterModelActivitive(true);
            
            gameStateManager.InvokeSpeedyEvent(speedUpFactor, false);
            ShowCooldownUI();
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            SoundManager.Instance.Vibrate();
        }

        void DeactiveSkill()
        {
            // The in-use flag clears at once, while the swap back to the character waits 0.5 s in
            // TransformToNormal.
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();

            StartCoroutine(TransformToNormal());
        }

        private IEnumerator TransformToNormal()
        {
            fxTransform.Play();
            SoundManager.Instance.MakeSFXPlayerSound(5);
            
            yield return new WaitForSeconds(0.5f);

            // The animator is pointed back at the character model before the models swap,
            // mirroring the order used on transform.
            playerMovement.GetAnimatorComponent(characterModel);

            playerInput.SetSkillControlButton();
            SetCharacterModelActivitive(true);
            SetMonsterModelActivitive(false);

            // Speed returns to 1.0 and the player becomes hittable only after the 0.5 s delay.
            gameStateManager.InvokeSpeedyEvent(1.0f, false);
            playerHealth.MakeCharacterCanBeHit(true);
            stickmanController.SetPlayerActionControl();
            stickmanController.playerBaseAttack.SetPlayerAttackListener();
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    // This calls the base version only, so the override's StopAllCoroutines and
                    // model restore do not run here; OnComingInPortal restores the form if the
                    // monster is showing.
                    base.SuddenInterruptSkill();
                    OnComingInPortal();
                    ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
                    break;
                // Boss end does the same as portal entry and also resets the game speed to 1.0.
                case GameState.FINISHBOSS:
                    base.SuddenInterruptSkill();
                    OnComingInPortal();
                    gameStateManager.InvokeSpeedyEvent(1.0f, false);
                    ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
                    break;
                // On reborn, only the cooldown UI is cleared; the form and any running coroutine
                // are not touched.
                case GameState.REBORN:
                    base.SuddenInterruptSkill();
                    break;
                default:
                    break;
            }
        }
        
        private void SetCharacterModelActivitive(bool active)
        {
            characterModel.SetActive(active);
            // The stickman controller is enabled and disabled together with its model, so only one
            // form handles input.
            stickmanController.enabled = active;
        }

        private void SetMonsterModelActivitive(bool active)
        {
            animMonster.gameObject.SetActive(active);
            // Toggling MonsterController.enabled fires its OnEnable or OnDisable, which swap the
            // swipe listener between the two controllers.
            monsterController.enabled = active;
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            StopAllCoroutines();

            // The animator and hittability change before the 0.5 second delay, so they are
            // restored even when the coroutine is cut short; the models only if the monster shows.
            playerMovement.GetAnimatorComponent(characterModel);
            playerHealth.MakeCharacterCanBeHit(true);
            if (animMonster.gameObject.activeSelf)
            {
                SetCharacterModelActivitive(true);
                SetMonsterModelActivitive(false);
            }
        }

        private void OnComingInPortal()
        {
            // During the first 0.5 s of TransformerCoroutine the monster model is not active yet,
            // so this branch is skipped then.
            if (animMonster.gameObject.activeSelf)
            {
                StopAllCoroutines();

                playerMovement.GetAnimatorComponent(characterModel);
                stickmanController.SetPlayerActionControl();
                playerInput.SetSkillControlButton();
                stickmanController.playerBaseAttack.SetPlayerAttackListener();
                playerHealth.MakeCharacterCanBeHit(true);

                SetCharacterModelActivitive(true);
                SetMonsterModelActivitive(false);
            }
        }
        
        public void MakeStepBullSFX(int index)
        {
            // The index must be valid for asSFXStepBull; nothing plays while sound is off.
            if (SoundManager.Instance.soundOn)
            {
                asSFXStepBull[index].Play();
            }
        }

        protected override void SilentShoutCallback(float duration)
        {
            // Don't change the order of these code
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
            // The in-use check above must run before IsSkillInUse(false) clears the flag. Unlike
            // DeactiveSkill, this path does not call ExploseOnEndSkill.
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);

            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            StartCoroutine(TransformToNormal());
        }
    }
}
