/*
 * Drives the quest menu. It shows a list of main quests, each with a run of targets, plus one
 * current daily quest, and pays out their rewards. Quest definitions come from manualMainQuest and
 * DailyQuestManager, and progress comes from GameStatistics and DailyQuestManager.
 * ShowSpecificQuestInfo redraws one main-quest slot; through CheckForMainQuestProgress it also
 * records quests whose current target is met in listCompletedMainQuest, which drives the
 * questNotify badge. Claiming a main quest pays gold, advances its target index and redraws the
 * slot, while claiming the daily quest pays gold and stamina, moves the manager to the next quest
 * and redraws the daily panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

namespace UI
{
    /// <summary>
    /// Holds the UI elements of one main-quest slot. Slot i in listVisualMainQuest shows quest i of
    /// manualMainQuest.listMainQuest.
    /// </summary>
    [System.Serializable]
    public class VisualMainQuest
    {
        public Text questName;
        public Text questContent;
        public Text textProgress;
        public Image imageProgress;
        public Text textReward;
        public GameObject buttonClaim;
        public GameObject progressBar;
        /// <summary>
        /// Played on claim. While it is still playing, ClaimQuestReward ignores further clicks on
        /// the same slot. GetVisualMainQuestComponent does not assign it.
        /// </summary>
        public ParticleSystem getRewardFx;
    }
    public class CanvasQuest : MenuCanvas
    {
        private ManualMainQuest manualMainQuest;
        private ManualDailyQuest manualDailyQuest;

        public GameObject questNotify;
        public CanvasAsset canvasAsset;
        /// <summary>
        /// Filled in the inspector or by the GetVisualMainQuestComponent context-menu command. Its
        /// count decides how many slots ShowListVisualQuest draws.
        /// </summary>
        public List<VisualMainQuest> listVisualMainQuest;

        public Text goldDailyReward;
        public Text staminaDailyReward;
        [Header("Daily Quest", order = 1), Space(10)]
        public Text dailyQuestContent;
        public Image dailyQuestProgressImage;
        public Text dailyQuestProgressText;

        public GameObject dailyQuestProgressBar;
        public GameObject claimDailyQuestRewardButton;

        public Text refreshDailyQuest;

        /// <summary>
        /// Main quests whose current target is reached but not yet claimed. questNotify is shown
        /// when one is added and hidden when a claim leaves the list empty.
        /// </summary>
        private List<EMainQuest> listCompletedMainQuest = new List<EMainQuest>();

        /// <summary>
        /// Caches the quest definitions before Start and the language callback read them.
        /// </summary>
        private void Awake()
        {
            manualDailyQuest = BinaryDataManager.Instance.ManualDailyQuest;
            manualMainQuest = BinaryDataManager.Instance.ManualMainQuest;
        }

        /// <summary>
        /// Runs as a coroutine. The localized label is set at once, but the daily panel and the
        /// quest list are drawn only after one fixed-update wait. The language subscription is also
        /// added only after that wait.
        /// </summary>
        private IEnumerator Start()
        {
            refreshDailyQuest.text = SoundManager.Instance.GetString("Refresh Daily Quest");
            yield return new WaitForFixedUpdate();
            PresentDailyQuest();
            StartCoroutine(ShowListVisualQuest());
            SoundManager.languageChanged += LanguageChangedCallback;
        }

        /// <summary>
        /// Removes the handler from the static languageChanged event so it no longer calls into
        /// this destroyed canvas.
        /// </summary>
        private void OnDestroy()
        {
            SoundManager.languageChanged -= LanguageChangedCallback;
        }

        /// <summary>
        /// Rebuilds every localized text: the daily panel, all main-quest slots (again one per
        /// fixed update) and the refresh label.
        /// </summary>
        private void LanguageChangedCallback()
        {
            PresentDailyQuest();
            StartCoroutine(ShowListVisualQuest());
            refreshDailyQuest.text = SoundManager.Instance.GetString("Refresh Daily Quest");
        }

        /// <summary>
        /// Subscribes to the static menu event. UnsetStaticEventUI removes the same handler.
        /// </summary>
        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
        }
        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }
        #region MAIN QUEST
        /// <summary>
        /// eMainQuest serves both as the index into listVisualMainQuest and
        /// manualMainQuest.listMainQuest and as an EMainQuest value, so those lists follow the
        /// enum's integer order.
        /// </summary>
        public void ClaimQuestReward(int eMainQuest)
        {
            // Guards against double claims: a second click while the reward effect plays is
            // ignored.
            if (listVisualMainQuest[eMainQuest].getRewardFx.isPlaying)
            {
                return;
            }
            listVisualMainQuest[eMainQuest].buttonClaim.SetActive(false);
            SoundManager.Instance.MakeSFXUISound(SoundString.btnClick);
            listVisualMainQuest[eMainQuest].getRewardFx.Play();
            SMainQuestStatus eMainQuestStatus = new SMainQuestStatus();
            // Finds the saved status entry for this quest. If none matches, slot stays 0 and the
            // status keeps its default values.
            int slot = 0;
            for (int i = 0; i < BinaryDataManager.Instance.MainQuestData.listMainQuestStatus.Count; i++)
            {
                if ((int)BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i].eMainQuest == eMainQuest)
                {
                    eMainQuestStatus = BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i];
                    slot = i;
                    break;
                }
            }
            // The gold reward is the first reward of the target at the current index, read before
            // the index advances. For example, with CurrentTargetIndex 1 the second target's first
            // reward value is added.
            int reward = manualMainQuest.listMainQuest[eMainQuest].listQuestTargetAndReward[eMainQuestStatus.CurrentTargetIndex].listReward[0].rewardValue;
            canvasAsset.ModifyGoldAsset(reward);
            // Moving past the last target makes ShowSpecificQuestInfo show the quest as completed.
            eMainQuestStatus.CurrentTargetIndex += 1;
            eMainQuestStatus.eMainQuest = BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[slot].eMainQuest;
            // Per-game counters are reset so the next target of a per-game quest counts from zero.
            // Other quest types keep their accumulated statistics.
            switch (eMainQuestStatus.eMainQuest)
            {
                case EMainQuest.DISTANCEAGAME:
                    BinaryDataManager.Instance.GameStatistics.DistanceRunAGame = 0;
                    break;
                case EMainQuest.KILLAGAME:
                    BinaryDataManager.Instance.GameStatistics.EnemyKilledAGame = 0;
                    break;
                case EMainQuest.KILLBOSS:
                    BinaryDataManager.Instance.GameStatistics.BossKilled = 0;
                    break;
                default:
                    break;
            }
            // Writes the changed status back into the saved list at the slot found above.
            BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[slot] = eMainQuestStatus;

            if (listCompletedMainQuest.Contains((EMainQuest)eMainQuest))
            {
                listCompletedMainQuest.Remove((EMainQuest)eMainQuest);
            }
            // The badge is hidden only when no other quest is still waiting to be claimed.
            if (listCompletedMainQuest.Count <= 0)
            {
                questNotify.SetActive(false);
            }
            
            // Redrawing may add the quest back to listCompletedMainQuest and show the badge again
            // if the statistics already meet the next target.
            ShowSpecificQuestInfo(eMainQuest);
            // The event label carries the quest name and the new target index.
            AnalyticsManager.Instance.SendEvent("Finish Main Quest", "On Click", ((EMainQuest)eMainQuest).ToString() +" "+ eMainQuestStatus.CurrentTargetIndex);
        }
        /// <summary>
        /// Shows this canvas after delayShow seconds when it is the requested one, and hides it at
        /// once otherwise. isShowing stops repeated events from retriggering the animations. Invoke
        /// looks up ShowCanvas by its name string, so renaming that method stops the delayed show.
        /// </summary>
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke("ShowCanvas", delayShow);
                }
            }
            else
            {
                if (isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        /// <summary>
        /// Redraws one slot per fixed update rather than all of them in one frame.
        /// </summary>
        private IEnumerator ShowListVisualQuest()
        {
            yield return new WaitForFixedUpdate();
            for (int i = 0; i < listVisualMainQuest.Count; i++)
            {
                yield return new WaitForFixedUpdate();
                ShowSpecificQuestInfo(i);
            }
        }

        /// <summary>
        /// Picks one of three slot states. A slot is completed when CurrentTargetIndex has passed
        /// the last target (e.g. index 3 with 3 targets), claimable when progress is at least 1,
        /// and otherwise in progress with a bar. The saved status is read at index i, the same
        /// position as the quest definition.
        /// </summary>
        private void ShowSpecificQuestInfo(int i)
        {
            // The name key is the quest's questName followed by " word".
            listVisualMainQuest[i].questName.text = SoundManager.Instance.GetString(string.Format("{0} word", manualMainQuest.listMainQuest[i].questName));

            if (BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex >= manualMainQuest.listMainQuest[i].listQuestTargetAndReward.Count)
            {
                listVisualMainQuest[i].questContent.text = SoundManager.Instance.GetString("Main Quest Completed");
                listVisualMainQuest[i].buttonClaim.SetActive(false);
                listVisualMainQuest[i].progressBar.SetActive(false);
                listVisualMainQuest[i].textReward.gameObject.SetActive(false);
                return;
            }
            // Reward and content text come from the target at the current index, which the
            // completed check above keeps in range.
            listVisualMainQuest[i].textReward.text = manualMainQuest.listMainQuest[i].listQuestTargetAndReward[BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex].listReward[0].rewardValue.ToString();

            listVisualMainQuest[i].questContent.text = PresentMainQuestContent(manualMainQuest.listMainQuest[i].eMainQuest, manualMainQuest.listMainQuest[i].listQuestTargetAndReward[BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex].target);

            // This call also records the quest in listCompletedMainQuest when its target is met.
            float value = CheckForMainQuestProgress(manualMainQuest.listMainQuest[i].eMainQuest);
            if (value >= 1)
            {
                listVisualMainQuest[i].buttonClaim.SetActive(true);
                listVisualMainQuest[i].progressBar.SetActive(false);
            }
            else
            {
                listVisualMainQuest[i].buttonClaim.SetActive(false);
                listVisualMainQuest[i].progressBar.SetActive(true);
                listVisualMainQuest[i].imageProgress.fillAmount = value;
                // The percentage is truncated, so 0.456 gives "45%".
                listVisualMainQuest[i].textProgress.text = (int)(value * 100) + "%";
            }
        }

        /// <summary>
        /// Lets other code refresh the slot of one quest type after a fixed-update wait. Only the
        /// first slot whose quest has that type is redrawn.
        /// </summary>
        public IEnumerator UpdateSpecificQuestStatus(EMainQuest eMainQuest)
        {
            yield return new WaitForFixedUpdate();
            for (int i = 0; i < listVisualMainQuest.Count; i++)
            {
                if (manualMainQuest.listMainQuest[i].eMainQuest == eMainQuest)
                {
                    ShowSpecificQuestInfo(i);
                    break;
                }
            }
        }


        /// <summary>
        /// Returns the statistic divided by the current target for the first quest of this type;
        /// for example, 30 of 120 gives 0.25. Values above 1 are returned as they are. Reaching the
        /// target for the first time adds the quest to listCompletedMainQuest and shows the badge.
        /// Returns 0 when no quest has this type.
        /// </summary>
        private float CheckForMainQuestProgress(EMainQuest eMainQuest)
        {
            for (int i = 0; i < manualMainQuest.listMainQuest.Count; i++)
            {
                if (manualMainQuest.listMainQuest[i].eMainQuest == eMainQuest)
                {
                    int target = manualMainQuest.listMainQuest[i].listQuestTargetAndReward[BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex].target;
                    int data = BinaryDataManager.Instance.GameStatistics.GetData(manualMainQuest.listMainQuest[i].eMainQuest);
                    if (data >= target && !listCompletedMainQuest.Contains(eMainQuest))
                    {
                        listCompletedMainQuest.Add(eMainQuest);
                        questNotify.SetActive(true);
                    }
                    // Both values are cast to float so the division does not truncate to 0 or 1.
                    return (float)data / (float)target;
                }
            }
            return 0;
        }
        #endregion
        #region DAILY QUEST
        /// <summary>
        /// Compares the manager's single CurrentProgress with the target of the first daily quest
        /// of this type. Returns false when there is none.
        /// </summary>
        private bool CheckForDailyQuestProgress(EDailyQuest eDailyQuest)
        {
            for (int i = 0; i < DailyQuestManager.Instance.DailyQuestData.listDailyQuest.Count; i++)
            {
                if (DailyQuestManager.Instance.DailyQuestData.listDailyQuest[i].eDailyQuest == eDailyQuest)
                {
                    int currentProgess = DailyQuestManager.Instance.CurrentProgress;
                    int target = DailyQuestManager.Instance.DailyQuestData.listDailyQuest[i].dailyQuestTarget;
                    return currentProgess >= target;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the daily panel for CurrentDailyQuestID. An ID equal to or past the list length
        /// means every daily quest is done: the panel then shows the cleared text, with the bar,
        /// claim button and rewards hidden.
        /// </summary>
        private void PresentDailyQuest()
        {
            int currentDailyQuestID = 0;
            try
            {
                currentDailyQuestID = DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID;
            }
            catch
            {
                // On failure the ID stays 0 and the first daily quest is shown.
                Debug.LogError("Get CurrentDailyQuestID failed");
            }

            if (currentDailyQuestID < DailyQuestManager.Instance.DailyQuestData.listDailyQuest.Count)
            {
                int currentProgress = DailyQuestManager.Instance.CurrentProgress;
                int currentDailyQuestTarget = 0;
                // If the target cannot be read it stays 0, so progress is never below it and the
                // claim button is shown.
                try
                {
                    currentDailyQuestTarget = DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].dailyQuestTarget;
                }
                catch
                {
                    Debug.LogError("Get currentDailyQuestTarget failed");
                }

                dailyQuestContent.text = PresentDailyQuestContent(DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].eDailyQuest, currentDailyQuestTarget);
                if (currentProgress < currentDailyQuestTarget)
                {
                    // Example: progress 3 of target 10 fills the bar to 0.3 and shows "30%".
                    dailyQuestProgressImage.fillAmount = (float)currentProgress / (float)currentDailyQuestTarget;
                    dailyQuestProgressText.text = (int)(dailyQuestProgressImage.fillAmount * 100) + "%";
                    dailyQuestProgressBar.SetActive(true);
                }
                else
                {
                    dailyQuestProgressBar.SetActive(false);
                    claimDailyQuestRewardButton.SetActive(true);
                }
                PresentDailyQuestReward(currentDailyQuestID);
            }
            else
            {
                dailyQuestProgressBar.SetActive(false);
                claimDailyQuestRewardButton.SetActive(false);
                dailyQuestContent.text = SoundManager.Instance.GetString("Daily Quest Cleared");
                goldDailyReward.gameObject.SetActive(false);
                staminaDailyReward.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A daily quest's first reward is gold and its second is stamina, the same order in which
        /// ClaimDailyQuestReward pays them.
        /// </summary>
        private void PresentDailyQuestReward(int currentDailyQuestID)
        {
            goldDailyReward.gameObject.SetActive(true);
            goldDailyReward.text = DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].listReward[0].rewardValue.ToString();
            staminaDailyReward.gameObject.SetActive(true);
            staminaDailyReward.text = DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].listReward[1].rewardValue.ToString();
        }

        /// <summary>
        /// Builds the localized description of a main-quest target. string.Format prints the float
        /// target, so 500 gives "500", and distance targets get an "m" suffix. Types not listed
        /// return an empty string.
        /// </summary>
        private string PresentMainQuestContent(EMainQuest eMainQuest, float questTarget)
        {
            switch (eMainQuest)
            {
                case EMainQuest.DISTANCEAGAME:
                    return string.Format("{0} {1}m {2}", SoundManager.Instance.GetString("Run word"), questTarget, SoundManager.Instance.GetString("in a game"));

                case EMainQuest.TOTALDISTANCE:
                    return string.Format("{0} {1}m", SoundManager.Instance.GetString("Run word"), questTarget);

                case EMainQuest.KILLAGAME:
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Kill word"), questTarget, SoundManager.Instance.GetString("enemies word"), SoundManager.Instance.GetString("in a game"));

                case EMainQuest.TOTALKILL:
                    return string.Format("{0} {1} {2}", SoundManager.Instance.GetString("Kill word"), questTarget, SoundManager.Instance.GetString("enemies word"));

                case EMainQuest.UNLOCKCHARACTER:
                    return string.Format("{0} {1} {2}", SoundManager.Instance.GetString("Unlock word"), questTarget, SoundManager.Instance.GetString("character word"));

                case EMainQuest.UNLOCKPET:
                    return string.Format("{0} {1} {2}", SoundManager.Instance.GetString("Unlock word"), questTarget, SoundManager.Instance.GetString("pet word"));

                case EMainQuest.UPGRADEPETMAX:
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Upgrade word"), questTarget, SoundManager.Instance.GetString("pet word"), SoundManager.Instance.GetString("to maximum word"));

                case EMainQuest.KILLBOSS:
                    // Here the target follows the boss word, giving a "kill boss N times" order.
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Kill word"), SoundManager.Instance.GetString("Boss word"), questTarget, SoundManager.Instance.GetString("times word"));
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same pattern for daily quests. Unlisted types return an empty string.
        /// </summary>
        private string PresentDailyQuestContent(EDailyQuest eDailyQuest, float questTarget)
        {
            switch (eDailyQuest)
            {
                case EDailyQuest.KILLADAY:
                    return string.Format("{0} {1} {2}", SoundManager.Instance.GetString("Kill word"), questTarget, SoundManager.Instance.GetString("enemies word"));

                case EDailyQuest.KILLAGAME:
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Kill word"), questTarget, SoundManager.Instance.GetString("enemies word"), SoundManager.Instance.GetString("in a game"));

                case EDailyQuest.RUNAGAME:
                    return string.Format("{0} {1}m {2}", SoundManager.Instance.GetString("Run word"), questTarget, SoundManager.Instance.GetString("in a game"));

                case EDailyQuest.KILLBOSS:
                    return string.Format("{0} {1} {2}", SoundManager.Instance.GetString("Kill word"), questTarget, SoundManager.Instance.GetString("Boss word"));

                case EDailyQuest.USESAVEME:
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Use word"), SoundManager.Instance.GetString("Save me word"), questTarget, SoundManager.Instance.GetString("times word"));

                case EDailyQuest.USEPOWERUP:
                    return string.Format("{0} {1} {2} {3}", SoundManager.Instance.GetString("Use word"), SoundManager.Instance.GetString("Power ups word"), questTarget, SoundManager.Instance.GetString("times word"));
            }
            return string.Empty;
        }

        /// <summary>
        /// Hides the claim button first so the reward is not paid twice. Each later step has its
        /// own try block, so a failure in one, such as a missing reward entry, is logged and the
        /// following steps still run.
        /// </summary>
        public void ClaimDailyQuestReward()
        {
            claimDailyQuestRewardButton.SetActive(false);
            int currentDailyQuestID = DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID;
            try
            {
                canvasAsset.ModifyGoldAsset(DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].listReward[0].rewardValue);
            }
            catch
            {
                Debug.LogError("canvasAsset.ModifyGoldAsset");
            }
            try
            {
                canvasAsset.ModifyStaminaAsset(DailyQuestManager.Instance.DailyQuestData.listDailyQuest[currentDailyQuestID].listReward[1].rewardValue);
            }
            catch {
                Debug.LogError("canvasAsset.ModifyStaminaAsset");
            }
            try
            {
                // Advancing before PresentDailyQuest makes the panel show the next quest, or the
                // cleared state after the last one.
                DailyQuestManager.Instance.NextToDailyQuest();
            }
            catch
            {
                Debug.LogError("NextToDailyQuest Error");
            }
            try
            {
                PresentDailyQuest();
            }
            catch
            {
                Debug.LogError("PresentDailyQuest Error");
            }
            SoundManager.Instance.MakeSFXUISound(SoundString.btnClick);
            // CurrentDailyQuestID is read after advancing, so the event carries the next quest's
            // ID.
            AnalyticsManager.Instance.SendEvent("Finish Daily Quest", "On Click", "Quest " + DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID);
        }
        #endregion
        /// <summary>
        /// True when the current local date is at least one calendar day after the last login date,
        /// whatever the time of day. For example, a login late one evening and a check just after
        /// the next midnight give true.
        /// </summary>
        private bool CheckForNewDay()
        {
            return BinaryDataManager.Instance.GameStatistics.LastLogin.Date.AddDays(1) <= DateTime.Now.Date;
        }
        #region SETUP
        /// <summary>
        /// Run from the component's context menu in the editor. It fills each existing entry of
        /// listVisualMainQuest by finding its objects in the scene under "Quest Slot (i)". The list
        /// must already have the right count, and getRewardFx is left for manual assignment.
        /// </summary>
        [ContextMenu("Get Visual Main Quest Component")]
        private void GetVisualMainQuestComponent()
        {
            string pathRoutine = "Canvas Quest/Panel/Archivement/Scroll View/Viewport/Content/Quest Slot ";
            for (int i = 0; i < listVisualMainQuest.Count; i++)
            {
                listVisualMainQuest[i].questName = GameObject.Find(pathRoutine+ "("+i+")/Right Zone/Name Border/Main Quest Name").GetComponent<Text>();
                listVisualMainQuest[i].questContent = GameObject.Find(pathRoutine + "("+i+ ")/Right Zone/Target Content").GetComponent<Text>();
                listVisualMainQuest[i].textProgress = GameObject.Find(pathRoutine + "(" + i + ")/Left Zone/Progress Bar/Progress Text").GetComponent<Text>();
                listVisualMainQuest[i].imageProgress = GameObject.Find(pathRoutine+ "("+ i + ")/Left Zone/Progress Bar/Progress Image").GetComponent<Image>();
                listVisualMainQuest[i].textReward = GameObject.Find(pathRoutine + "("+ i + ")/Right Zone/Reward").GetComponent<Text>();
                listVisualMainQuest[i].buttonClaim = GameObject.Find(pathRoutine + "("+i+")/Left Zone/Button Claim");
                listVisualMainQuest[i].progressBar = GameObject.Find(pathRoutine + "("+i+ ")/Left Zone/Progress Bar");
            }
        }
        #endregion
    }
}
