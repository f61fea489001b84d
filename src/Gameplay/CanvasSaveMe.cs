/*
 * Runs the save-me screen that offers a revive after the player dies, paid with gold or by
 * watching a rewarded video ad. A SAVEME request from CanvasController arrives through
 * InvokeCanvasCallback, which prices the revive and shows the canvas after delayShow. ShowCanvas
 * then starts a one-second countdown coroutine, and the countdown's end hides the canvas. Every
 * path out ends in HideCanvas, and OnFinishHidingCanvas picks the outcome from textCountDown:
 * HideCanvasToReborn empties it, so empty means revive, while the countdown or EndRun leaves a
 * digit, which leads to LOSE. savedTime counts revives in the run and is capped by
 * limitRebornTime.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Gameplay
{
    public class CanvasSaveMe : GameplayCanvas
    {
        public Text textCountDown;
        public Text textGold;
        public Text textDistanceRun;
        public Text textRebornCost;
        /// <summary>
        /// Seconds before the offer lapses; with 5 the text reads 5, 4, 3, 2, 1 one second apart,
        /// and the canvas hides about five seconds after it starts.
        /// </summary>
        [SerializeField]
        private int countDownTime = 5;

        /// <summary>
        /// Video button image; its raycastTarget is off while an ad plays or none is ready, so it
        /// cannot be pressed.
        /// </summary>
        [SerializeField]
        private Image imgVideoSaveMe;

        /// <summary>
        /// Overlay shown over the video button when no ad is ready.
        /// </summary>
        [SerializeField]
        private GameObject blockVideoSaveMe;

        /// <summary>
        /// Revives allowed per run; once savedTime reaches it, a SAVEME request goes straight to
        /// LOSE.
        /// </summary>
        public int limitRebornTime = 2;

        /// <summary>
        /// Revives used so far, raised in HideCanvasToReborn and read for both the limit and the
        /// price.
        /// </summary>
        private int savedTime;

        public int rebornCost;

        GameStateManager gameStateManager;
        PlayerScoreManager playerScoreManager;

        /// <summary>
        /// Handle of the running countdown, kept so it can be stopped when an ad starts or a revive
        /// is taken; each restart assigns a new enumerator.
        /// </summary>
        private IEnumerator coroutineCountdown;
        private void Awake()
        {
            CachePlayerComponent();
        }

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            // The event is static and outlives this instance; UnsetStaticEventUI removes the
            // handler.
            CanvasController.invokeGameplayCanvasEvent += InvokeCanvasCallback;
        }

        private void CachePlayerComponent()
        {
            gameStateManager = ComponentCacher.Instance.GameStateManager;
            playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
        }

        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeGameplayCanvasEvent -= InvokeCanvasCallback;
        }

        private void OnEnable()
        {
            isShowing = true;
            ShowResult();
        }

        private void OnDisable()
        {
            isShowing = false;
        }

        public void EndRun()
        {
            // Stops the countdown and any gold flash; textCountDown keeps its digit, so
            // OnFinishHidingCanvas routes to LOSE.
            StopAllCoroutines();
            HideCanvas();
        }

        /// <summary>
        /// true takes the ad path; false tries to pay rebornCost in gold, and if gold is short a
        /// denied sound plays and the gold text flashes.
        /// </summary>
        public void UseSaveMe(bool isFree)
        {
            if (isFree)
            {
                ShowAdsOnSaveMe();
            }
            else if (CheckForGoldConsume(rebornCost))
            {
                BinaryDataManager.Instance.PlayerInGameAsset.Gold -= rebornCost;
                SoundManager.Instance.MakeSFXUISound(SFXSoundList.CLAIMBUTTON);
                HideCanvasToReborn();
                AnalyticsManager.Instance.OnClickGameplayAnalytics("Purchase Save Me");
            }
            else
            {
                SoundManager.Instance.MakeSFXUISound(SFXSoundList.DENIEDBUTTON);
                StartCoroutine(MakeTextGoldEffect());
            }
        }

        private void ShowAdsOnSaveMe()
        {
            // Also refreshes the button state, so if the ad became unavailable the overlay appears
            // and nothing else happens.
            if (!IsAvailableVideoAds())
                return;

            SoundManager.Instance.MakeSFXUISound(SFXSoundList.CLAIMBUTTON);
            AnalyticsManager.Instance.OnClickGameplayAnalytics("Video Save Me");
            // The countdown is paused while the ad plays so the screen cannot time out underneath
            // it; a skipped or failed ad restarts it from the full countdownTime.
            StopCoroutine(coroutineCountdown);
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(null, options);
            imgVideoSaveMe.raycastTarget = false;
        }

        /// <summary>
        /// Called by the Advertisement API when the ad ends; only a finished ad revives.
        /// </summary>
        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case UnityEngine.Advertisements.ShowResult.Finished:
                    HideCanvasToReborn();
                    break;
                case UnityEngine.Advertisements.ShowResult.Skipped:
                    // A skipped ad does not revive; the countdown starts again, as after a
                    // failed ad.
                    coroutineCountdown = SaveMeCountDown(countDownTime);
                    StartCoroutine(coroutineCountdown);
                    break;
                case UnityEngine.Advertisements.ShowResult.Failed:
                    // A failed ad shows a toast, then restarts the countdown from countDownTime as
                    // a skip does.
                    AndroidToast.ShowToastNotification("Cannot Show Video!");
                    coroutineCountdown = SaveMeCountDown(countDownTime);
                    StartCoroutine(coroutineCountdown);
                    break;
            }
        }

        /// <summary>
        /// Reports whether a video ad can be shown and sets the button to match: overlay hidden and
        /// clickable when ready, overlay shown and unclickable otherwise.
        /// </summary>
        private bool IsAvailableVideoAds()
        {
            if (Advertisement.isInitialized && Advertisement.IsReady())
            {
                blockVideoSaveMe.SetActive(false);
                imgVideoSaveMe.raycastTarget = true;
                return true;
            }
            else
            {
                blockVideoSaveMe.SetActive(true);
                imgVideoSaveMe.raycastTarget = false;
                return false;
            }
        }

        /// <summary>
        /// Prepares a revive; the emptied textCountDown is the signal OnFinishHidingCanvas reads to
        /// call PlayerReborn.
        /// </summary>
        void HideCanvasToReborn()
        {
            HideCanvas();
            // Stops the countdown so it cannot reach its own HideCanvas or write a digit after the
            // text is cleared.
            StopCoroutine(coroutineCountdown);
            textCountDown.text = string.Empty;
            // Quest reporting errors are swallowed so they never block the revive.
            try
            {
                DailyQuestManager.Instance.ReportData(DailyQuest.EDailyQuest.USESAVEME, 1);
            }
            catch { }
            // With limitRebornTime 2, the third SAVEME request in a run skips the screen.
            savedTime++;
        }

        /// <summary>
        /// Runs once the canvas has hidden: empty countdown text means a revive was taken, and any
        /// digit left means the offer lapsed or the run was ended.
        /// </summary>
        public void OnFinishHidingCanvas()
        {
            if (textCountDown.text == string.Empty)
            {
                gameStateManager.PlayerReborn();
            }
            else
            {
                canvasController.InvokeSpecifyCanvas(EGameplayCanvas.LOSE);
            }
        }

        public override void ShowCanvas()
        {
            base.ShowCanvas();
            coroutineCountdown = SaveMeCountDown(countDownTime);
            StartCoroutine(coroutineCountdown);
        }

        protected override void InvokeCanvasCallback(EGameplayCanvas canvas)
        {
            switch (canvas)
            {
                case EGameplayCanvas.SAVEME:
                    if (savedTime >= limitRebornTime)
                    {
                        canvasController.InvokeSpecifyCanvas(EGameplayCanvas.LOSE);
                    }
                    else
                    {
                        // A repeat request while the screen is already up is ignored.
                        if (!isShowing)
                        {
                            isShowing = true;
                            // The price grows with each revive: 300 gold for the first and 600 for
                            // the second.
                            rebornCost = (savedTime + 1) * 300;
                            textRebornCost.text = rebornCost.ToString();
                            Invoke("ShowCanvas", delayShow);
                            // Called for its side effect of setting the video button state before
                            // the canvas appears.
                            IsAvailableVideoAds();
                        }
                    }
                    break;
                default:
                    // Invoking any other canvas hides this one if it is up.
                    if (isShowing)
                    {
                        HideCanvas();
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes second down to 1 one second apart, then hides with the last digit still shown,
        /// which OnFinishHidingCanvas treats as a loss; with 0 it hides at once.
        /// </summary>
        IEnumerator SaveMeCountDown(int second)
        {
            while (second > 0)
            {
                textCountDown.text = second.ToString();
                second--;
                yield return new WaitForSeconds(1f);
            }
            HideCanvas();
        }

        private void ShowResult()
        {
            textGold.text = BinaryDataManager.Instance.PlayerInGameAsset.Gold.ToString();
            textDistanceRun.text = playerScoreManager.DistanceRun.ToString() + " m";
        }

        /// <summary>
        /// Flashes the gold text three times for 0.1 s per colour, about 0.6 s in all, and ends
        /// white.
        /// </summary>
        IEnumerator MakeTextGoldEffect()
        {
            Color pink = new Color(1f, 0.3f, 0.3f);
            for (int i = 0; i < 3; i++)
            {
                textGold.color = pink;
                yield return new WaitForSeconds(0.1f);
                textGold.color = Color.white;
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// True when gold is at least consume, so an exact balance is enough; a false result also
        /// starts the gold flash.
        /// </summary>
        public bool CheckForGoldConsume(int consume)
        {
            if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.Gold)
            {
                return true;
            }
            else
            {
                StartCoroutine(MakeTextGoldEffect());
                return false;
            }
        }
    }
}
