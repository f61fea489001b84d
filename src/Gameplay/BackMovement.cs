/*
 * Scrolls a background layer left at currentSpeed each frame. Once the layer passes -outScreenX,
 * it jumps to offsetX beyond the anchor, so the layers loop. Game-state events turn the scrolling
 * on and off, and speed events rescale it.
 */
using DG.Tweening;
using UnityEngine;

namespace Gameplay {
    public class BackMovement : MonoBehaviour {
        [SerializeField] private Transform transAnchore;
        [SerializeField] private float offsetX;
        [SerializeField] private float outScreenX;

        [Space(10)] private float baseSpeed;
        [SerializeField] private float normalSpeed;
        [SerializeField] private float currentSpeed;

        private Transform trans;

        private void Awake() {
            this.trans = transform;

            GameStateManager.gameStateChanged += GameStateCallback;
            GameStateManager.speedyChanged += SpeedyChangedCallback;
            // Keeps the inspector value of normalSpeed as the reference that lasting speed changes
            // scale from.
            baseSpeed = normalSpeed;
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.START:
                    currentSpeed = normalSpeed;
                    enabled = true;
                    break;
                case GameState.LOSE:
                    // On LOSE, the speed eases to 0 over one second before the component disables
                    // itself, instead of stopping at once.
                    DOTween.To(() => currentSpeed, (x) => currentSpeed = x, 0f, 1f)
                        .OnComplete(() => enabled = false);
                    break;
                case GameState.FINISHBOSS:
                    enabled = false;
                    break;
                case GameState.BOSSEXPLOSE:
                    enabled = true;
                    break;
                case GameState.CLEARSTAGE:
                    enabled = false;
                    break;
                case GameState.COMEOUTPORTAL:
                    enabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The baseSpeed parameter hides the field of the same name, so this.baseSpeed is the
        /// stored reference. With true the change lasts: baseSpeed 4 and factor 1.5 give
        /// normalSpeed 6, and factors never compound because each one applies to 4. With false only
        /// currentSpeed changes, so a later call with factor 1 goes back to normalSpeed.
        /// </summary>
        private void SpeedyChangedCallback(float factor, bool baseSpeed) {
            if (baseSpeed) {
                normalSpeed = this.baseSpeed * factor;
                currentSpeed = normalSpeed;
            }
            else {
                currentSpeed = normalSpeed * factor;
            }
        }


        private void Update() {
            trans.Translate(Vector3.left * currentSpeed * Time.deltaTime);
        }

        private void LateUpdate() {
            if (trans.localPosition.x < -outScreenX) {
                trans.localPosition = new Vector3(transAnchore.localPosition.x + offsetX, trans.localPosition.y,
                    trans.localPosition.z);
            }
        }

        private void OnDestroy() {
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameStateManager.speedyChanged -= SpeedyChangedCallback;
        }

        void OnDisable() {
            enabled = false;
        }
    }
}
