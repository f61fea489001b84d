/*
 * Runs the main menu canvas. It greys out the hard-mode image until HighStage reaches 3. It polls
 * once a second until a video ad can play, then reveals the video-gold button. A finished video
 * credits gold through CanvasAsset. The canvas shows and hides itself by following the static
 * CanvasController.invokeMenuCanvasEvent, which CacheComponent subscribes to and
 * UnsetStaticEventUI must unsubscribe from. Escape either opens an Android quit dialog or switches
 * canvas, depending on isShowing.
 */
using System.Collections;
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace UI
{
    public class CanvasMainMenu : MenuCanvas
    {
        [SerializeField] private CanvasAsset canvasAsset;
        public Image imgHardMode;
        [SerializeField] private RectTransform newNoti;
        [SerializeField] private GameObject videoGoldButton;

        /// <summary>
        /// Runs as a coroutine. The loop exits only once ads are ready, so if they never become
        /// ready the button stays hidden and polling continues every second. It activates the
        /// button once and then ends.
        /// </summary>
        private IEnumerator Start()
        {
            // The threshold of 3 matches the check in PrepareForTheRun, so a white image means a
            // hard-mode tap will start a run.
            if (BinaryDataManager.Instance.GameStatistics.HighStage >= 3)
                imgHardMode.color = Color.white;
            else
                imgHardMode.color = Color.gray;

            while(!IsAvailableVideoAds())
            {
                yield return new WaitForSeconds(1f);
            }
            videoGoldButton.SetActive(true);
        }

        private void OnDialogClose(AndroidDialogResult result)
        {
            // Only YES acts. NO and any other result leave the menu open.
            switch (result)
            {
                case AndroidDialogResult.YES:
                    Application.Quit();
                    break;
                case AndroidDialogResult.NO:
                    break;
                default:
                    break;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // When the menu is showing, the dialog opens through a 0.1 s Invoke rather than
                // directly in this frame. When the menu is not showing, Escape switches to canvas
                // 0 instead.
                if (isShowing)
                    Invoke("AskeForQuitGame", 0.1f);
                else
                    SwitchToCanvas(0);
            }
        }

        private void AskeForQuitGame()
        {
            // The title, message and button labels are fetched from SoundManager.GetString by key,
            // and OnDialogClose receives the user's choice.
            var dialog = AndroidDialog.Create(SoundManager.Instance.GetString("Quit word"), SoundManager.Instance.GetString("Quit question"), SoundManager.Instance.GetString("Yes word"), SoundManager.Instance.GetString("No word"));
            dialog.ActionComplete += OnDialogClose;
        }

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            // The event is static, so it keeps a reference to this instance until
            // UnsetStaticEventUI removes the handler. These two calls must stay paired.
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;

            // The pulsing notice is shown while any of characters 3, 4 and 5 is still unavailable.
            // Once all three are available, it is left in its default state.
            if(!(BinaryDataManager.Instance.Character3Data.Available &&
                BinaryDataManager.Instance.Character4Data.Available &&
                BinaryDataManager.Instance.Character5Data.Available))
            {
                newNoti.gameObject.SetActive(true);
                StartCoroutine(DoScaleNewNoti());
            }
        }

        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }

        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if(thisCanvas == canvas)
            {
                // isShowing is set before the delayed ShowCanvas, so repeated events for this
                // canvas within delayShow queue only one call.
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke("ShowCanvas", delayShow);
                }
            }
            else
            {
                if(isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        public void PrepareForTheRun(bool isHardMode)
        {
            // This uses the same threshold as Start. Below stage 3, a hard-mode request shows a
            // toast and leaves GameMode unchanged.
            if (isHardMode && BinaryDataManager.Instance.GameStatistics.HighStage < 3)
            {
                Toast();
                return;
            }

            // GameMode is written before the switch to the POWERUP canvas.
            GameplayConstructor.Instance.GameMode = isHardMode ? GameMode.HARD : GameMode.CLASSIC;
            canvasController.InvokeSpecifyCanvas(EMenuCanvas.POWERUP);
        }

        public void ShowMoreGame()
        {
            AnalyticsManager.Instance.SendEvent("Main Menu", "On Click", "More Game");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        }

        private void Toast()
        {
            AndroidToast.ShowToastNotification(SoundManager.Instance.GetString("Hard Mode condition"), 0);
        }

        public override void ShowCanvas()
        {
            base.ShowCanvas();
        }

        public void ShowAdsToGetGold()
        {
            // Readiness is checked again because the button may be pressed after ads stop being
            // ready. In that case a tap does nothing.
            if(!IsAvailableVideoAds())
            {
                return;
            }

            SoundManager.Instance.MakeSFXUISound(SFXUI.MENU_SELECT);
            AnalyticsManager.Instance.OnClickGameplayAnalytics("Video Free Gold");

            var options = new ShowOptions();
            // HandleShowResult runs when playback ends and decides whether gold is granted.
            options.resultCallback = HandleShowResult;
            Advertisement.Show(null, options);
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    // Only a finished video credits VideoGoldReward and hides the button. Start's
                    // loop has already ended by then, so nothing in this class shows the button
                    // again.
                    canvasAsset.ModifyGoldAsset(GameplayConstructor.Instance.VideoGoldReward);
                    SoundManager.Instance.MakeSFXUISound(SFXUI.MENU_SELECT);
                    AndroidToast.ShowToastNotification("You received 200 gold!");
                    videoGoldButton.SetActive(false);
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    AndroidToast.ShowToastNotification("Cannot Show Video!");
                    break;
                default:
                    break;
            }
        }

        private bool IsAvailableVideoAds()
        {
            if (Advertisement.isInitialized && Advertisement.IsReady())
                return true;
            return false;
        }

        /// <summary>
        /// Pulses endlessly: it scales to 1.2 over 0.4 s, waits, then returns to 1 over 0.4 s and
        /// waits again, so one cycle lasts 0.8 s. Each wait matches its tween duration so the two
        /// tweens never overlap.
        /// </summary>
        private IEnumerator DoScaleNewNoti()
        {
            var delay = 0.4f;
            while(true)
            {
                newNoti.DOScale(1.2f * Vector3.one, delay);
                yield return new WaitForSeconds(delay);
                newNoti.DOScale(Vector3.one, delay);
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
