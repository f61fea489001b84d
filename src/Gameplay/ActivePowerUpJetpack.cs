/*
 * Jetpack power-up that flies the player forward until a target x position. SetActiveTheSkill
 * caches the player components in a coroutine and waits for the game's START state, which calls
 * Activate. DoJetpack then locks input, speeds up the scrolling world and switches the stickman to
 * its fly state with the gold magnet aimed at the player. It keeps flying until the player's x
 * reaches PowerUpValue. Deactivate undoes each change and destroys the effect and this object,
 * while SuddenInterrupt undoes the state changes without destroying anything.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay {
    public class ActivePowerUpJetpack : ActivePowerUp, IActivePowerUpSkill {
        private Transform playerTransform;
        private GameStateManager gameStateManager;
        private PlayerHealth playerHealth;
        private PlayerInput playerInput;
        private StickmanController stickmanController;
        public Transform jetpackEffect;
        public float speedFactor;
        private AudioSource asSFXJetpack;

        public override void SetActiveTheSkill(PowerUpManager powerUpManager) {
            base.SetActiveTheSkill(powerUpManager);
            StartCoroutine(CacheComponent());

            // Subscribing here rather than in Awake means START triggers the flight only once this
            // power-up has been set active.
            GameStateManager.gameStateChanged += GameStateCallback;

            this.asSFXJetpack = GetComponent<AudioSource>();
        }

        public override void Activate() {
            base.Activate();
            StartCoroutine(DoJetpack());
        }

        private void ShowJetpackEffect() {
            jetpackEffect.parent = playerTransform;
            // The effect is parented to the player and offset by hero. Heroes 2 and 5 have their
            // own offsets and every other hero uses the default.
            switch (GameplayConstructor.Instance.HeroID) {
                case 2:
                    jetpackEffect.localPosition = new Vector3(1.409f, 0.159f, 0);
                    break;
                case 5:
                    jetpackEffect.localPosition = new Vector3(1f, 0.6f, 0);
                    break;
                default:
                    jetpackEffect.localPosition = new Vector3(1f, 0.75f, 0);
                    break;
            }

            jetpackEffect.gameObject.SetActive(true);

            if (SoundManager.Instance.soundOn) {
                this.asSFXJetpack.Play();
            }
        }


        public override void Deactivate() {
            base.Deactivate();
            stickmanController.EndFlyState();
            GameStateManager.gameStateChanged -= GameStateCallback;
            playerHealth.SetPlayerHitListener();
            gameStateManager.InvokeSpeedyEvent(1f, false);
            playerInput.SetLockControl(true);
            // Unity defers Destroy until the end of the frame, so StopFlying can still stop the
            // audio and finish its steps after this returns.
            Destroy(jetpackEffect.gameObject);
            Destroy(gameObject);
        }

        public override void SuddenInterrupt() {
            base.SuddenInterrupt();
            playerInput.SetLockControl(true);
            gameStateManager.InvokeSpeedyEvent(1f, false);
            GameStateManager.gameStateChanged -= GameStateCallback;
            stickmanController.EndFlyState();
        }

        public override void OnSceneDestroy() {
            base.OnSceneDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        /// <summary>
        /// Polls every half second until the stickman controller is available, then reads the other
        /// components in one pass. DoJetpack and Deactivate use them without null checks.
        /// </summary>
        IEnumerator CacheComponent() {
            while (stickmanController == null) {
                yield return new WaitForSeconds(0.5f);
                stickmanController = ComponentCacher.Instance.StickmanController;
            }
            gameStateManager = ComponentCacher.Instance.GameStateManager;
            playerHealth = ComponentCacher.Instance.PlayerHealth;
            playerTransform = ComponentCacher.Instance.PlayerTrans;
            playerInput = ComponentCacher.Instance.PlayerInput;
        }

        public void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.START:
                    Activate();
                    break;
            }
        }

        /// <summary>
        /// The false flag on the speedy event asks listeners to scale only the current speed, so
        /// the later call with factor 1 restores normal speed (see BackMovement). With a
        /// PowerUpValue of 300, the loop yields each physics step until the player's x is at least
        /// 300.
        /// </summary>
        IEnumerator DoJetpack() {
            yield return new WaitForFixedUpdate();

            //-->LOCK PLAYER CONTROLLER<--//
            LockPlayerController();

            yield return new WaitForSeconds(0.5f);
            playerHealth.UnsetPlayerHitListener();
            StickmanController.BladeNumber = 1;
            gameStateManager.InvokeSpeedyEvent(speedFactor, false);
            MakePlayerFly();

            while (playerTransform.position.x < PowerUpValue) {
                yield return new WaitForFixedUpdate();
            }

            StopFlying();
        }

        private void LockPlayerController() {
            // Puts the stickman in its none state and passes false to SetLockControl. Deactivate
            // and SuddenInterrupt pass true to reverse this.
            stickmanController.CurrentState = stickmanController.noneState;
            playerInput.SetLockControl(false);
        }

        private void MakePlayerFly() {
            ShowJetpackEffect();
            stickmanController.ToFlyState();
            PlayerGoldManager.InvokeMagetAbility(ComponentCacher.Instance.PlayerTrans);
        }

        private void StopFlying() {
            Deactivate();
            asSFXJetpack.Stop();
            stickmanController.ExploseOnEndSkill();
            PlayerGoldManager.InvokeMagetAbility(null);
        }
    }
}
