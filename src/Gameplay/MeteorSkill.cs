/*
 * Runs a character skill that rains meteors for its duration. The skill event calls
 * ActivateMeteorMatrix, which checks validity, starts the spawn loop and marks the skill as in
 * use. Every 0.1 to 0.3 s, until the remaining time runs out, the loop launches the first inactive
 * meteor from a fixed pool, so the pool size caps how many meteors fly at once. Each meteor falls
 * diagonally from above the camera; when it crosses groundY near the camera it plays ground
 * effects, shake, vibration and sound. Meteors, ground particles and second ground effects share
 * an index, so listFxGround and listFxGround2 need at least as many entries as listMeteor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
    public class MeteorSkill : CharacterSkill {

        [SerializeField]
        private Vector2 delayFall = new Vector2(0.1f, 0.3f);
        [SerializeField]
        private float meteorSpeed;
        [SerializeField]
        private float groundY = -2.73f;
        /// <summary>
        /// Spawn x lies between camera x minus minX and camera x plus maxX.
        /// </summary>
        [SerializeField]
        private float minX = 4f, maxX = 10f;
        /// <summary>
        /// Horizontal distance each meteor drifts between its start and end points.
        /// </summary>
        [SerializeField]
        private float delta = 15f;

        [SerializeField]
        private List<Transform> listMeteor;
        [SerializeField]
        private List<ParticleSystem> listFxGround;
        [SerializeField]
        private List<GameObject> listFxGround2;
        private float meteorDurationLeft;
        [SerializeField]
        private List<AudioSource> listExplosionSound;
        [SerializeField]
        private List<AudioSource> listFallSound;

        private IEnumerator fallMeteorCoroutine;

        private CamFollow camFollow;
        private Transform cameraTrans;

        protected override void Awake() {
            base.Awake();

            Init();

            AddListenerToSkillEvent(ActivateMeteorMatrix);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void Init() {
            cameraTrans = ComponentCacher.Instance.CameraTrans;
            camFollow = ComponentCacher.Instance.CamFollow;

            for (int i = 0; i < listMeteor.Count; i++) {
                // Detached so the pooled objects move in world space, independent of this object's
                // transform.
                listMeteor[i].parent = null;
            }

            for (int i = 0; i < listFxGround.Count; i++) {
                listFxGround[i].transform.parent = null;
            }

            for (int i = 0; i < listFxGround2.Count; i++) {
                listFxGround2[i].transform.parent = null;
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void ActivateMeteorMatrix() {
            if (CheckForValidToUseSkill()) {
                fallMeteorCoroutine = DoFallMeteorCoroutine();
                StartCoroutine(fallMeteorCoroutine);
                playerInput.IsSkillInUse(true, skillNumber);
            }
        }

        private IEnumerator DoFallMeteorCoroutine() {
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            ShowCooldownUI();
            meteorDurationLeft = duration;
            float delay = 0f;
            // With a duration of 3 and waits of about 0.2 s, the loop makes about 15 spawn
            // attempts; when every meteor is in flight, an attempt launches nothing but the timer
            // still counts down.
            while (meteorDurationLeft > 0) {
                for (int i = 0; i < listMeteor.Count; i++) {
                    if (!listMeteor[i].gameObject.activeSelf) {
                        // The int overload of Random.Range excludes its upper bound, so this gives
                        // 3 or 4; EnemyController reads both statics when an enemy dies or bleeds.
                        StickmanController.BladeNumber = Random.Range(3, 5);
                        StickmanController.isStrikeHit = true;
                        StartCoroutine(DoFallMeteor(i));
                        break;
                    }
                }
                delay = Random.Range(delayFall.x, delayFall.y);
                yield return new WaitForSeconds(delay);
                // Subtracts the wait actually used, so the total spawn time tracks duration.
                meteorDurationLeft -= delay;
            }
        }

        private void DeactiveSkill() {
            playerInput.IsSkillInUse(false, skillNumber);
            // Runs as the duration effect's callback when the skill's time ends.
            stickmanController.ExploseOnEndSkill();
        }

        private void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.START:
                    break;
                case GameState.LOAD:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESUME:
                    break;
                case GameState.WIN:
                    break;
                case GameState.LOSE:
                    if (fallMeteorCoroutine != null)
                        StopCoroutine(fallMeteorCoroutine);
                    break;
                case GameState.ACTIVEATTACK:
                    break;
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllMeteor());
                    break;
                case GameState.LEAVEPORTAL:
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllMeteor());
                    break;
                case GameState.NEXTSTAGE:
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllMeteor());
                    break;
                default:
                    break;
            }
        }

        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // Also halts meteors in flight wherever they are; the callers then run
            // DeactiveAllMeteor to hide them.
            StopAllCoroutines();
        }

        private IEnumerator DeactiveAllMeteor() {
            for (int i = 0; i < listMeteor.Count; i++) {
                listMeteor[i].gameObject.SetActive(false);
            }

            yield return new WaitForFixedUpdate();
        }

        private IEnumerator DoFallMeteor(int meteorID) {
            // With camera x 20, minX 4 and maxX 10, the start x lies between 16 and 30 at 5 above
            // the camera; the end point is 15 further right at groundY - 5, which is -7.73 by
            // default.
            Vector3 beginPoint = new Vector3(Random.Range(cameraTrans.position.x - minX, cameraTrans.position.x + maxX), cameraTrans.position.y + 5f, 0f);
            Vector3 endPoint = new Vector3(beginPoint.x + delta, groundY-5f, 0f);
            listMeteor[meteorID].position = beginPoint;
            listMeteor[meteorID].gameObject.SetActive(true);

            MakeMeteorFallSound();

            float tempSpeed = meteorSpeed + Random.Range(1f, 3f);
            // Phase one: fly until the meteor passes below groundY.
            while (listMeteor[meteorID].position.y > groundY) {
                listMeteor[meteorID].position = Vector3.MoveTowards(listMeteor[meteorID].position, endPoint, tempSpeed * Time.deltaTime);
                yield return null;
            }

            // Skips the impact when the meteor was hidden mid-flight.
            if (listMeteor[meteorID].gameObject.activeSelf) {
                // Only impacts to the right of camera x - 4 show effects, shake and sound.
                if (listMeteor[meteorID].position.x > cameraTrans.position.x - 4f) {
                    listFxGround[meteorID].transform.position = listMeteor[meteorID].position;
                    listFxGround[meteorID].Play();

                    listFxGround2[meteorID].transform.position = listMeteor[meteorID].position;
                    listFxGround2[meteorID].SetActive(true);

                    camFollow.ShakeOnHit();
                    SoundManager.Instance.Vibrate();
                    MakeMeteorExplosionSound();
                }
            }

            // Phase two: keep sinking until the meteor reaches the end point's height, then hide
            // it so it can be reused.
            while (listMeteor[meteorID].position.y > groundY-5f) {
                listMeteor[meteorID].position = Vector3.MoveTowards(listMeteor[meteorID].position, endPoint, tempSpeed * Time.deltaTime);
                yield return null;
            }

            listMeteor[meteorID].gameObject.SetActive(false);
        }

        private void MakeMeteorFallSound() {
            // Plays on the first idle source; when every source is busy, no fall sound plays.
            if (!SoundManager.Instance.soundOn)
                return;

            for (int i = 0; i < listFallSound.Count; i++) {
                if (!listFallSound[i].isPlaying) {
                    listFallSound[i].Play();

                    return;
                }
            }
        }

        public void MakeMeteorExplosionSound() {
            if (!SoundManager.Instance.soundOn)
                return;

            for (int i = 0; i < listExplosionSound.Count; i++) {
                if (!listExplosionSound[i].isPlaying) {
                    listExplosionSound[i].Play();

                    return;
                }
            }
        }

        /// <summary>
        /// Acts only while this skill is in use. Zeroing the timer makes the spawn loop exit after
        /// its current wait, and meteors already falling finish.
        /// </summary>
        protected override void SilentShoutCallback(float duration) {
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
                return;

            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            meteorDurationLeft = 0f;
        }
    }
}
