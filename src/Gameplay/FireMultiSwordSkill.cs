/*
 * Replaces the player's attack, while the skill is active, with a two-animation sword throw that
 * launches pooled sword bullets from a set of fire points. Activation adds FireMultiSword as the
 * attack listener and shortens the base attack cooldown; each attack then picks one of two
 * animations. FireSwordCallback2, called afterwards, spreads inactive bullets over the fire points
 * and plays a free sound source. The triggerFlag gate lets that callback launch once until
 * SetTriggerFlag clears it. The duration end, a game-state change and the silent shout each remove
 * the listener and call GetSkillData on the base attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gameplay {
    public class FireMultiSwordSkill : CharacterSkill {
        public List<MultiSwordBullet> listMultiSwordBullet;
        public List<Transform> listPositionFireBullet;
        public List<AudioSource> asSFXMultiBlade;
        public PlayerMovement playerMovement;
        public PlayerBaseAttack playerBaseAttack;
        public Animator anim;

        /// <summary>
        /// Hashed once, so SetTrigger does not rehash the state names on every attack.
        /// </summary>
        private int fireSword1Clip = Animator.StringToHash("Fire Sword 1");
        private int fireSword2Clip = Animator.StringToHash("Fire Sword 2");
        /// <summary>
        /// Set after a volley and cleared only through SetTriggerFlag, so repeated callbacks in
        /// between fire nothing.
        /// </summary>
        private bool triggerFlag;

        [SerializeField]
        [Header("Override Attack Cooldown")]
        private float overrideBaseAttackCooldown = .2f;

        #region INIT
        protected override void Awake() {
            base.Awake();
            AddListenerToSkillEvent(ActiveMultiSwordSkill);
            // InitBullet runs once per pooled bullet, before any volley can use them.
            GenerateSword();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GenerateSword() {
            for (int i = 0; i < listMultiSwordBullet.Count; i++) {
                listMultiSwordBullet[i].InitBullet();
            }
        }

        void ActiveMultiSwordSkill() {
            if (CheckForValidToUseSkill()) {
                playerInput.AddCharacterAttackListener(FireMultiSword);
                durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
                ShowCooldownUI();
                playerInput.IsSkillInUse(true, skillNumber);
                // Uses the serialized value, 0.2 s unless it is set in the inspector.
                playerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            }
        }

        void DeactiveSkill() {
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
            playerInput.RemoveCharacterAttackListener();
            // Puts the base attack back as the listener after RemoveCharacterAttackListener has
            // dropped FireMultiSword.
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }
        #endregion

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    // Portal and reborn hand attacks back to the base attack; a boss finish does
                    // not.
                    playerBaseAttack.SetPlayerAttackListener();
                    // The loop in DeactiveAllSword runs at once inside StartCoroutine, before its
                    // first yield. Bullets therefore hide this frame, even though
                    // SuddenInterruptSkill has just called StopAllCoroutines.
                    StartCoroutine(DeactiveAllSword());
                break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    playerBaseAttack.SetPlayerAttackListener();
                    StartCoroutine(DeactiveAllSword());
                break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllSword());
                break;
                default:
                break;
            }
        }

        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            playerInput.RemoveCharacterAttackListener();
            StopAllCoroutines();
            playerBaseAttack.GetSkillData();
        }

        IEnumerator DeactiveAllSword() {
            for (int i = 0; i < listMultiSwordBullet.Count; i++) {
                listMultiSwordBullet[i].gameObject.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }

        bool CheckForValidToHitAttack() {
            if (playerBaseAttack.CheckForValidToAttack()) {
                return true;
            }
            return false;
        }

        public void FireMultiSword() {
            if (!CheckForValidToHitAttack()) 
                return;
            // Integer Random.Range excludes the upper bound, so BladeNumber is 1 or 2 and the
            // default branch is never taken.
            StickmanController.BladeNumber = Random.Range(1, 3);
            switch (StickmanController.BladeNumber) {
                case 1:
                anim.SetTrigger(fireSword1Clip);
                break;
                case 2:
                anim.SetTrigger(fireSword2Clip);
                break;
                default:
                break;
            }
            if (playerMovement.isGrounded) { //reset because when the animation finish, currentState != runAttackState
                stickmanController.CurrentState = stickmanController.runAttackState;
            } else {
                stickmanController.CurrentState = stickmanController.jumpAttackState;
            }
            playerBaseAttack.ShowCooldownUI();
        }

        public void FireSwordCallback2() {
            if (triggerFlag)
                return;
            StickmanController.isStrikeHit = true;
            FireMultiSwordCoroutine();
            triggerFlag = true;
            MakeSFXMultiBladeSound();
        }

        /// <summary>
        /// Plays only the first source that is not already playing, so overlapping volleys use
        /// separate sources. If every source is busy, the volley is silent.
        /// </summary>
        void MakeSFXMultiBladeSound() {
            if (!SoundManager.Instance.soundOn)
                return;
            for (int i = 0; i < asSFXMultiBlade.Count; i++) {
                if (!asSFXMultiBlade[i].isPlaying) {
                    asSFXMultiBlade[i].Play();
                    break;
                }
            }
        }

        void FireMultiSwordCoroutine() {
            // Each fire point takes the first inactive bullet in the pool. For example, with three
            // points and one free bullet, only the first point fires.
            for (int i = 0; i < listPositionFireBullet.Count; i++) {
                for (int n = 0; n < listMultiSwordBullet.Count; n++) {
                    if (!listMultiSwordBullet[n].gameObject.activeSelf) {
                        listMultiSwordBullet[n].SetPosition(listPositionFireBullet[i].position);
                        // The fire point's local position, relative to its parent, is passed as
                        // the flight direction.
                        listMultiSwordBullet[n].SetMoveRotation(listPositionFireBullet[i].localPosition);
                        listMultiSwordBullet[n].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        public void SetTriggerFlag(bool status) {
            triggerFlag = status;
        }

        /// <summary>
        /// Ends the skill early only when it is the one in use; unlike DeactiveSkill, it skips
        /// ExploseOnEndSkill.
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
