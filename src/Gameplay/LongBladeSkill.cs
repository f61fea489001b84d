/*
 * Replaces the player's attack, while the skill is active, with a long-blade swing and shortens
 * the base attack cooldown. Activation drops the current character attack listener and adds
 * HitLongAttack. Each swing sets the shared strike flags, triggers the animation, picks the run or
 * jump attack state and plays a sound. GenerateEffectOnHit shakes the camera and plays a dirt
 * particle for grounded hits, and invoking fireBladeEvent shows the long weapon. The duration end,
 * portal, reborn and silent shout restore the base attack listener; a boss finish only interrupts,
 * and losing only clears the pending swing trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using Mad.Interaction;
using System.Collections.Generic;

namespace Gameplay {
    public class LongBladeSkill : CharacterSkill {
        #region INIT
        private PlayerBaseAttack playerBaseAttack;

        public GameObject longWeapon;
        public AnimationEventTrigger animModelStickEvent;
        public List<ParticleSystem> listEffectDir;
        public UnityEngine.Events.UnityEvent fireBladeEvent;
        private PlayerMovement playerMovement;
        private CamFollow camFollow;
        AudioSource aSFX;

        int longBladeRunAtkClip = Animator.StringToHash("Long Blade Run Atk");

        [SerializeField]
        [Header("Override Attack Cooldown")]
        private float overrideBaseAttackCooldown = .2f;

        protected override void Awake() {
            base.Awake();
            GetComponents();
            AddListenerToSkillEvent(ActiveLongBlade);
            fireBladeEvent.AddListener(FireBlade);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GetComponents() {
            aSFX = GetComponent<AudioSource>();
            // Scene-wide searches, run once in Awake; the results are cached for every later
            // swing.
            playerBaseAttack = (PlayerBaseAttack)FindObjectOfType(typeof(PlayerBaseAttack));
            playerMovement = (PlayerMovement)FindObjectOfType(typeof(PlayerMovement));
            camFollow = ComponentCacher.Instance.CamFollow;
        }

        void InitEffectDirt() {
            for (int i = 0; i < listEffectDir.Count; i++) {
                listEffectDir[i].transform.parent = null;
            }
        }
        #endregion

        void ActiveLongBlade() {
            if (CheckForValidToUseSkill()) {
                // The earlier character attack listener is dropped before HitLongAttack is added,
                // unlike the multi-sword skill, which only adds.
                playerInput.RemoveCharacterAttackListener();
                playerInput.AddCharacterAttackListener(HitLongAttack);
                durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
                ShowCooldownUI();
                playerInput.IsSkillInUse(true, skillNumber);
                playerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            }
        }

        void HitLongAttack() {
            if (!CheckForValidToHitAttack())
                return;

            // Always blade 1 for this skill, where the other blade skills pick 1 or 2 at random.
            StickmanController.BladeNumber = 1;
            StickmanController.isStrikeHit = true;
            stickmanController.anim.SetTrigger(longBladeRunAtkClip);
            // The state is set again on every swing, according to whether the player is on the
            // ground.
            if (playerMovement.isGrounded) {
                stickmanController.CurrentState = stickmanController.runAttackState;
            }
            else {
                stickmanController.CurrentState = stickmanController.jumpAttackState;
            }
            playerBaseAttack.ShowCooldownUI();
            if (SoundManager.Instance.soundOn) {
                aSFX.Play();
            }
        }

        public void GenerateEffectOnHit() {
            // Airborne hits give neither shake nor dirt.
            if (!playerMovement.isGrounded)
                return;
            camFollow.ShakeOnHit();
            // Plays the first idle particle system and stops there. If all are playing, the camera
            // still shakes but no dirt appears.
            for (int i = 0; i < listEffectDir.Count; i++) {
                if (!listEffectDir[i].isPlaying) {
                    listEffectDir[i].Play();
                    return;
                }
            }
        }

        #region check for valid task
        bool CheckForValidToHitAttack() {
            if (playerBaseAttack.CheckForValidToAttack()) {
                return true;
            }
            return false;
        }
        #endregion

        void DeactiveSkill() {
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    playerBaseAttack.SetPlayerAttackListener();
                break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    playerBaseAttack.SetPlayerAttackListener();
                break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                break;
                case GameState.LOSE:
                    // On losing, only the pending swing trigger is cleared, so a queued attack
                    // animation does not fire; the skill state is left as it is.
                    stickmanController.anim.ResetTrigger(longBladeRunAtkClip);
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// StopAllCoroutines halts coroutines on this component only.
        /// </summary>
        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            playerInput.RemoveCharacterAttackListener();
            StopAllCoroutines();
            playerBaseAttack.GetSkillData();
        }

        public void FireBlade() {
            longWeapon.SetActive(true);
        }

        /// <summary>
        /// Same steps as DeactiveSkill except ExploseOnEndSkill, and taken only when this skill is
        /// the one in use.
        /// </summary>
        protected override void SilentShoutCallback(float duration) {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) {
                return;
            }
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }
    }
}
