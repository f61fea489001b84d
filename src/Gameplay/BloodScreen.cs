/*
 * Flashes a blood image whenever the player is hit. The image fades in to 0.9 alpha over 0.1
 * seconds, fades out over splashDuration, and is disabled at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay {
    public class BloodScreen : MonoBehaviour {
        private RectTransform rectTransform;
        private Image image;

        public bool isSmear;
        public float splashDuration;

        private void Awake() {
            image = GetComponent<Image>();

            // Only smears fetch the RectTransform, and only smears use it.
            if (isSmear) {
                rectTransform = GetComponent<RectTransform>();
            }

            PlayerHealth.playerHit += MakeSplash;
        }

        private void OnDestroy() {
            PlayerHealth.playerHit -= MakeSplash;
        }

        public void MakeSplash() {
            if (isSmear) {
                //-->random position and rotation when splash but not for vignete<--//
                this.rectTransform.anchoredPosition3D = new Vector3(Random.Range(-650, 650), Random.Range(-350, 350), 0);
                this.rectTransform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            }

            this.image.enabled = true;
            this.image.DOFade(0.9f, 0.1f).OnComplete(() => {
                this.image.DOFade(0f, this.splashDuration).OnComplete(() => { this.image.enabled = false; });
            });
        }
    }
}
