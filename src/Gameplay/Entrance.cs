/*
 * Runs a portal entrance. When the player's x comes within distanceToJump of this object, the
 * stickman jumps once. Game state changes drive a full-screen cover: at COMEINPORTAL its parent is
 * shown and it fades from clear to opaque in 0.15 s. At SWITCHSTAGE it is set opaque and the
 * background manager is asked to switch and load. Only after the manager reports done does the
 * cover fade out over 1 s and its parent hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Gameplay
{
    public class Entrance : MonoBehaviour
    {
        public float distanceToJump;
        public Image screenCover;
        StickmanController stickmanController;
        Transform playerTrans;
        Transform trans;

        void Awake()
        {
            stickmanController = ComponentCacher.Instance.StickmanController;
            playerTrans = ComponentCacher.Instance.PlayerTrans;
            GameStateManager.gameStateChanged += GameStateManager_gameStateChanged;
            trans = transform;
        }
        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateManager_gameStateChanged;
        }
        void GameStateManager_gameStateChanged(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.COMEINPORTAL:
                    if (screenCover != null)
                    {
                        // Starts the cover as fully transparent white, so DOFade always runs from
                        // alpha 0 to 1 and not from whatever alpha it was left at.
                        screenCover.color = new Color(1, 1, 1, 0);
                        screenCover.rectTransform.parent.gameObject.SetActive(true);
                        screenCover.DOFade(1, 0.15f);
                    }
                    break;
                case GameState.SWITCHSTAGE:
                    if (screenCover != null)
                    {
                        // Sets alpha straight to 1, so the fade-out starts from full cover even if
                        // the earlier fade-in has not reached it.
                        screenCover.color = new Color(1, 1, 1, 1);
                        StartCoroutine(DoFadeOutWhenFinishLoadResource());
                    }
                    break;
            }
        }
        void Update()
        {
            // This fires only once, because disabling the component stops Update. For example,
            // with the entrance at x = 20 and distanceToJump = 3, the jump starts on the first
            // frame the player's x is above 17.
            if (playerTrans.position.x > trans.position.x - distanceToJump)
            {
                stickmanController.PointerDownJump();
                enabled = false;
            }
        }
        System.Collections.IEnumerator DoFadeInOnComeIntoPortal()
        {
            screenCover.DOFade(0, 0f);
            screenCover.rectTransform.parent.gameObject.SetActive(true);
            BackgroundManager.Instance.isDoneLoadResource = false;
            screenCover.DOFade(1, 0.1f).OnComplete(() =>
                {
                    BackgroundManager.Instance.SwitchBackgroundOnStageChange();
                });
            yield return new WaitUntil(() => BackgroundManager.Instance.isDoneLoadResource);
            yield return new WaitForSeconds(0.5f);
            screenCover.DOFade(0, 0.5f).OnComplete(() =>
                {
                    screenCover.rectTransform.parent.gameObject.SetActive(false);
                });
        }
        System.Collections.IEnumerator DoFadeOutWhenFinishLoadResource()
        {
            // The flag is cleared before the switch call, so the WaitUntil below cannot pass on a
            // true value left from an earlier load.
            BackgroundManager.Instance.isDoneLoadResource = false;
            BackgroundManager.Instance.SwitchBackgroundOnStageChange();
            yield return new WaitUntil(() => BackgroundManager.Instance.isDoneLoadResource);
            // Waits one extra frame after loading is reported done before the 1 s fade-out begins.
            yield return null;
            screenCover.DOFade(0, 1f).OnComplete(() =>
                {
                    screenCover.rectTransform.parent.gameObject.SetActive(false);
                });
        }
    }
}
