/*
 * Recycles a ground tile. When the tile falls offsetX behind the camera, it moves to offsetX past
 * the anchor tile and has StuffGenerator populate it at its new x. On START or on leaving a
 * portal, a tile more than 16 units ahead of the camera that has not been populated yet gets a
 * first generation.
 */
using UnityEngine;

namespace Gameplay {
    public class Ground : MonoBehaviour {
        private Transform trans;
        private Transform transCam;
        [SerializeField] private float offsetX;
        private StuffGenerator stuffGenerator;
        /// <summary>
        /// Guards against populating the same tile twice; it is reset when the tile is recycled.
        /// </summary>
        private bool generatedStuff;

        public Transform anchore;

        private void Awake() {
            trans = transform;
            transCam = Camera.main.transform;
            stuffGenerator = (StuffGenerator) FindObjectOfType(typeof(StuffGenerator));
            GameStateManager.gameStateChanged += ReceiveGameStateEvent;
        }


        private void Update() {
            if (CheckForPassScreen()) {
                JumpToBehindCam();
            }
        }

        private bool CheckForPassScreen() {
            // For example, with camera x at 20 and offsetX at 10, a tile at x 9.5 has passed.
            if (trans.position.x < transCam.position.x - offsetX) {
                return true;
            }

            return false;
        }

        private void JumpToBehindCam() {
            generatedStuff = false;
            // Keeps y but forces z to 0.
            trans.position = new Vector3(anchore.position.x + offsetX, trans.position.y, 0f);

            if (!generatedStuff) {
                StartCoroutine(stuffGenerator.GenerateStuff(trans.position.x));
                generatedStuff = true;
            }
        }

        private void ReceiveGameStateEvent(GameState state) {
            switch (state) {
                case GameState.START:
                    if (trans.position.x > transCam.position.x + 16 && !generatedStuff) {
                        StartCoroutine(stuffGenerator.FirstGenerateStuff(trans.position.x));
                        generatedStuff = true;
                    }

                    break;
                case GameState.COMEOUTPORTAL:
                    if (trans.position.x > transCam.position.x + 16 && !generatedStuff) {
                        StartCoroutine(stuffGenerator.FirstGenerateStuff(trans.position.x));
                        generatedStuff = true;
                    }

                    break;
            }
        }


        private void OnDestroy() {
            GameStateManager.gameStateChanged -= ReceiveGameStateEvent;
        }
    }
}
