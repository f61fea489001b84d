/*
 * Turns the normal attack into guitar strikes that fire pooled sonic waves for the skill's
 * duration. Activation swaps the attack listener for MakePlayGuitarAnimation, overrides the base
 * attack cooldown, starts the duration and the cooldown, and resets the wave counter. Each attack
 * then plays the "Make wave" trigger, and FireSonicWave launches bullets from sonicWavePool; with
 * default settings every third call fires a spread of numberOfBigWave bullets instead of one. The
 * end of the duration, SilentShoutCallback and SuddenInterruptSkill all restore the base attack
 * listener and stop the music; game state changes also hide the pool one entry per frame.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
    public class SonicWaveSkill : CharacterSkill
    {
        public AnimationEventTrigger animModelStickEvent;
        [SerializeField] List<MultiSwordBullet> sonicWavePool;
        /// <summary>
        /// Counts calls to FireSonicWave since the last big wave and is reset to 0 on each
        /// activation.
        /// </summary>
        int waveNumber;

        [SerializeField] Transform sourcePosition;
        [SerializeField] AudioSource sfxGuitarMusic;
        [SerializeField] GameObject fxMusic;

        [SerializeField] PlayerBaseAttack playerBaseAttack;
        Animator playerAnim;
        PlayerMovement playerMovement;

        Transform playerTrans;

        [Header("Override Attack Cooldown")]
        [SerializeField] float overrideBaseAttackCooldown = 0.2f;

        /// <summary>
        /// Animation trigger for making a sonic wave
        /// </summary>
        int makeWaveClip = Animator.StringToHash ("Make wave");

        [SerializeField] int maxSingleWave = 2;
        [SerializeField] int numberOfBigWave = 3;

        protected override void Awake ()
        {
            base.Awake ();
            GetComponents ();
            AddListenerToSkillEvent (ActivateSonicWave);
            GenerateBullet ();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GetComponents ()
        {
            // Looked up in the scene, replacing whatever was assigned in the inspector.
            playerBaseAttack = (PlayerBaseAttack) FindObjectOfType (typeof (PlayerBaseAttack));
            playerMovement = (PlayerMovement) FindObjectOfType (typeof (PlayerMovement));
            playerAnim = stickmanController.anim;
            playerTrans = playerMovement.trans;
        }

        /// <summary>
        /// Add object to the pool
        /// </summary>
        void GenerateBullet ()
        {
            for (int i = 0; i < sonicWavePool.Count; i++) {
                sonicWavePool[i].InitBullet ();
                // Every pooled wave starts pointing right.
                sonicWavePool[i].moveRotation = Vector3.right;
            }
        }

        void ActivateSonicWave ()
        {
            if (CheckForValidToUseSkill ()) {// make check is skill usage on
                // From here on the attack input calls MakePlayGuitarAnimation, until DeactiveSkill
                // or an interrupt puts SetPlayerAttackListener back.
                playerInput.RemoveCharacterAttackListener ();
                playerInput.AddCharacterAttackListener (MakePlayGuitarAnimation);
                ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown (overrideBaseAttackCooldown);

                durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
                ShowCooldownUI ();
                playerInput.IsSkillInUse (true, skillNumber);
                StickmanController.isStrikeHit = true;
                waveNumber = 0;
                fxMusic.SetActive (true);

                if (SoundManager.Instance.soundOn) {
                    sfxGuitarMusic.Play ();
                }
            } else {

            }
        }

        void DeactiveSkill ()
        {
            playerInput.IsSkillInUse (false, skillNumber);
            stickmanController.ExploseOnEndSkill ();
            playerInput.RemoveCharacterAttackListener ();
            // Restores the base attack listener that ActivateSonicWave replaced.
            playerBaseAttack.SetPlayerAttackListener ();

            playerBaseAttack.GetSkillData ();
            fxMusic.SetActive (false);
            sfxGuitarMusic.Stop ();
        }

        void GameStateCallback (GameState state)
        {
            switch (state) {

            // DeactivateAllSonicWave starts after SuddenInterruptSkill because that call stops all
            // coroutines; started first, it would be stopped at once. LOSE only hides the effect
            // and stops the music.
            case GameState.COMEINPORTAL:
                SuddenInterruptSkill ();
                StartCoroutine (DeactivateAllSonicWave ());
                break;
            case GameState.FINISHBOSS:
                SuddenInterruptSkill ();
                StartCoroutine (DeactivateAllSonicWave ());
                break;
            case GameState.REBORN:
                SuddenInterruptSkill ();
                StartCoroutine (DeactivateAllSonicWave ());
                break;
            case GameState.LOSE:
                fxMusic.SetActive (false);
                sfxGuitarMusic.Stop ();
                break;
            }
        }

        void MakePlayGuitarAnimation ()
        {
            // Honors the base attack's validity check, and then shows the base attack's cooldown
            // UI.
            if (!playerBaseAttack.CheckForValidToAttack ())
                return;

            playerAnim.SetTrigger (makeWaveClip);

            if (playerMovement.isGrounded)
                stickmanController.CurrentState = stickmanController.runAttackState;
            else
                stickmanController.CurrentState = stickmanController.jumpAttackState;

            playerBaseAttack.ShowCooldownUI ();
        }

        public void FireSonicWave ()
        {
            if (SoundManager.Instance.soundOn) { }

            StickmanController.BladeNumber = Random.Range (1, 3);

            StickmanController.isStrikeHit = true;
            // With maxSingleWave 2 the first two calls fire single waves; the third raises the
            // count to 3, which passes 2, so the count resets and the big wave fires, and the
            // cycle repeats.
            waveNumber++;

            if (waveNumber > maxSingleWave) {
                waveNumber = 0;

                for (int i = 0; i < numberOfBigWave; i++) {
                    // Each row takes the first pool entry reported inactive; if the pool runs out,
                    // fewer rows fire and nothing fails.
                    for (int j = 0; j < sonicWavePool.Count; j++) {
                        if (!sonicWavePool[j].IsObjectActive ()) {
                            // Row i sits (numberOfBigWave - 1) / 2 - i above the source and moves
                            // back 0.3 per row away from the middle: for 3 waves the offsets are
                            // (0.7, +1), (1, 0) and (0.7, -1), an arrow with the middle in front.
                            sonicWavePool[j].SetPosition (new Vector3 (playerTrans.position.x + 1f - 0.3f * System.Math.Abs ((numberOfBigWave - 1) / 2f - i), sourcePosition.position.y + (numberOfBigWave - 1) / 2f - i, 0f));
                            sonicWavePool[j].SetMoveFrom (sourcePosition.position);
                            sonicWavePool[j].ActivateGameObject ();
                            break;
                        }
                    }
                }
                return;
            }

            // A single wave starts 1 unit ahead of the hero, at the source's height.
            for (int i = 0; i < sonicWavePool.Count; i++) {
                if (!sonicWavePool[i].IsObjectActive ()) {

                    sonicWavePool[i].SetPosition (new Vector3 (playerTrans.position.x + 1f, sourcePosition.position.y, 0f));
                    sonicWavePool[i].SetMoveRotation (Vector3.right);
                    sonicWavePool[i].ActivateGameObject ();
                    break;
                }
            }
        }

        // Suddenly interrupt the skill
        // Destroy current skill, change back to basic attack, etc.
        protected override void SuddenInterruptSkill ()
        {
            base.SuddenInterruptSkill ();
            playerInput.IsSkillInUse (false, skillNumber);

            StickmanController.isStrikeHit = false;
            playerInput.RemoveCharacterAttackListener ();
            playerBaseAttack.SetPlayerAttackListener ();
            StopAllCoroutines ();

            playerBaseAttack.GetSkillData ();
            fxMusic.SetActive (false);
            sfxGuitarMusic.Stop ();
        }

        IEnumerator DeactivateAllSonicWave ()
        {
            int i = 0;

            while (i < sonicWavePool.Count) {
                // One pool entry is hidden per frame, so clearing n waves takes n frames.
                sonicWavePool[i].gameObject.SetActive (false);
                yield return null;
                i++;
            }
        }

        protected override void SilentShoutCallback (float duration)
        {
            if (!playerInput.IsUsingSpecificSkill (skillNumber))
                return;

            // Runs the same restore as SuddenInterruptSkill, but kills the duration effect first
            // and leaves coroutines running.
            durationSkillManager.KillCharacterDurationSkill ();
            playerInput.IsSkillInUse (false, skillNumber);

            StickmanController.isStrikeHit = false;
            playerInput.RemoveCharacterAttackListener ();
            playerBaseAttack.SetPlayerAttackListener ();
            playerBaseAttack.GetSkillData ();
            fxMusic.SetActive (false);
            sfxGuitarMusic.Stop ();
        }

    }
}
