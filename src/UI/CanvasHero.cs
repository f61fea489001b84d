/*
 * Runs a hero selection menu: it shows each hero's preview model, stats and skill panels, unlocks
 * heroes for gold or through an in-app purchase, upgrades skill levels, picks the hero to play and
 * starts a trial run. Two IDs drive it: currentShowedID is the hero on display, and
 * GameplayConstructor.Instance.HeroID, saved to SelectedPlayCharacter, is the hero set to play.
 * Most methods switch on one of these IDs (0 to 5) to reach the matching CharacterNData record in
 * BinaryDataManager. SelectCharacterToShow is the common refresh path, and it loads the hero's
 * init data before the steps that read it. Purchase results come in through a static event hooked
 * in Awake, and menu switching through a static event hooked in CacheComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace UI
{
    /// <summary>
    /// A menu canvas whose show and hide requests come through InvokeCanvasCallback, and whose
    /// other behaviour is driven by UI buttons calling its public methods.
    /// </summary>
    public class CanvasHero : MenuCanvas
    {
        /// <summary>
        /// One entry per hero, indexed by hero ID. Start walks listIconHero.Count indices and uses
        /// each as an index into this list, so this list must have at least that many entries.
        /// </summary>
        public List<VisualCharacterInfo> listVisualCharacterInfo = new List<VisualCharacterInfo>();
        /// <summary>
        /// One entry per skill slot. ShowSkillInfo replaces each entry's manualSkillData with the
        /// shown hero's asset. SetMainCharacterIndex and TryCharacter index this list by
        /// MainCharacterData's ListSkill positions, so it must be at least that long. The 4 is only
        /// an initial capacity; the serialized contents come from the inspector.
        /// </summary>
        [SerializeField]
        List<VisualSkillInfo> listSkillInfo = new List<VisualSkillInfo>(4);
        public InAppPurchaseManager inappPurchaseManager;
        public CanvasAsset canvasAsset;
        public CanvasQuest canvasQuest;

        public GameObject buttonSelect;
        public GameObject buttonUnlock;
        public GameObject buttonTry;
        public GameObject iconGoldUnlock;
        public Text textPrice;
        /// <summary>
        /// Indexed by hero ID. Only the entry at currentHeroMenu is meant to be active, and
        /// ShowSelectedMainHero switches it off before enabling the new one.
        /// </summary>
        public List<GameObject> listIconHero = new List<GameObject>();
        public Image imageHeroBack;
        public Text heroName;

        /// <summary>
        /// The hero currently on display. It is set by ShowModel, by SelectMainCharacter(int) and
        /// by DonePurchaseCallback. It only matches the play hero once SelectMainCharacter has run.
        /// </summary>
        [HideInInspector]
        [Space (10f)]
        public int currentShowedID;
        /// <summary>
        /// Set by LoadSpecificCharacterInitData. It is null when the resource is missing, and
        /// PresentUnlockStatus and ShowCharacterInfo dereference it.
        /// </summary>
        CharacterInitialization characterInitData;
        /// <summary>
        /// The ID whose listIconHero entry is active and whose model is in heroMenu. It defaults to
        /// 0, so the first ShowSelectedMainHero call switches off icon 0 before enabling the real
        /// one.
        /// </summary>
        int currentHeroMenu;

        /// <summary>
        /// Animator trigger hashes computed once per instance. startClip is fired on heroMenu's
        /// Animator in StartGame, and switchModel on the inherited anim in SwitchCharacterPreview.
        /// </summary>
        int startClip = Animator.StringToHash("Start");
        int switchModel = Animator.StringToHash("Switch Model");

        [HeaderAttribute("Visual", order = 1)]
        [Space(10f)]
        public Text textHealth;
        public Text textScoreBonus;
        public Text textGoldBonus;
        /// <summary>
        /// The live instance of the play hero's menu prefab. ShowSelectedMainHero destroys it and
        /// makes a new one on each call.
        /// </summary>
        GameObject heroMenu;
        /// <summary>
        /// The live preview instance of the shown hero. ShowModel replaces it on each call.
        /// </summary>
        [SerializeField]
        GameObject previewModel;
        /// <summary>
        /// The parent that ShowModel attaches each new preview under.
        /// </summary>
        [SerializeField]
        Transform rootPreview;

        /// <summary>
        /// Detail
        /// </summary>
        [HeaderAttribute("Skill Detail", order = 1)]
        [Space(10f)]
        public GameObject skillDetailPanel;
        /// <summary>
        /// These fields are filled by ShowSkillInfoDetail. The next-level texts are blanked once a
        /// skill is at its last level.
        /// </summary>
        public Text skillName;
        public Text currentLevel;
        public Text nextLevel;
        public Text currentDuration;
        public Text nextDuration;
        public Text currentCooldown;
        public Text nextCooldown;

        private static Dictionary<string, int> valueLookup;

        /// <summary>
        /// Subscribing here, rather than when the canvas is shown, lets purchase completions be
        /// handled while the canvas is hidden. OnDestroy removes the handler so the static event
        /// does not keep calling a destroyed component.
        /// </summary>
        void Awake() {
            InAppPurchaseManager.doneInAppPurchase += DonePurchaseCallback;
        }

        /// <summary>
        /// Sets the lock icon and selected tick for every hero index. It then syncs
        /// GameplayConstructor's HeroID with the saved selection before building the menu model and
        /// the detail panel for that hero.
        /// </summary>
        void Start() {
            for (int i = 0; i < listIconHero.Count; i++) {
                ShowCharacterUnlockStatus(i);
                listVisualCharacterInfo[i].iconSelected.SetActive(i == BinaryDataManager.Instance.SelectedPlayCharacter.HeroID);
            }

            currentShowedID = BinaryDataManager.Instance.SelectedPlayCharacter.HeroID;
            GameplayConstructor.Instance.HeroID = currentShowedID;
            ShowSelectedMainHero(currentShowedID);
            SelectCharacterToShow(currentShowedID);
        }

        void OnDestroy() {
            InAppPurchaseManager.doneInAppPurchase -= DonePurchaseCallback;
        }

        /// <summary>
        /// Hides the old icon, destroys the previous menu model and spawns the new one, then
        /// records the new ID. The prefab path uses the zero-based ID, so hero 2 loads
        /// "Prefabs/Hero In Menu/Hero 2 Menu". ShowModel, by contrast, adds one to the ID.
        /// </summary>
        public void ShowSelectedMainHero(int selectedPlay) {
            listIconHero[currentHeroMenu].SetActive(false);
            Destroy(heroMenu);
            heroMenu = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/Hero In Menu/Hero {0} Menu", selectedPlay)));
            currentHeroMenu = selectedPlay;
            listIconHero[selectedPlay].SetActive(true);
        }

        /// <summary>
        /// The order matters. Init data must be loaded first, because PresentUnlockStatus and
        /// ShowCharacterInfo read characterInitData. ShowModel also sets currentShowedID, which
        /// PresentUnlockStatus compares against the play hero.
        /// </summary>
        public void SelectCharacterToShow(int ID) {
            LoadSpecificCharacterInitData(ID);
            ShowModel(ID);
            PresentUnlockStatus(ID);
            ShowCharacterInfo(ID);
            ShowSkillInfo(ID);
        }

        /// <summary>
        /// Waits 0.1 s, fires the switch trigger, then waits another 0.3 s. The panel is rebuilt
        /// for the new hero about 0.4 s after the coroutine starts.
        /// </summary>
        public IEnumerator SwitchCharacterPreview(int characterID)
        {
            yield return new WaitForSeconds(0.1f);
            anim.SetTrigger(switchModel);
            yield return new WaitForSeconds(0.3f);
            SelectCharacterToShow(characterID);
        }

        public void UnlockCharacter()
        {
            // Heroes 2, 3 and 4 are sold through in-app purchase. The request is handed off here,
            // and the unlock arrives later through DonePurchaseCallback, so nothing else in this
            // method runs for those IDs.
            switch (currentShowedID) {
                case 2:
                case 3:
                case 4:
                    inappPurchaseManager.PurchaseCharacter(currentShowedID);
                    return;
            }
            // Any other ID pays characterInitData.UnlockPrice in gold. On a failed balance check,
            // only the refusal sound plays and no state changes.
            if (canvasAsset.CheckForGoldConsume(characterInitData.UnlockPrice)) {
                canvasAsset.ModifyGoldAsset(-characterInitData.UnlockPrice);
                SoundManager.Instance.MakeSFXUISound(SFXUI.BUY_ITEM);
                switch (currentShowedID) {
                    case 0:
                        BinaryDataManager.Instance.Character0Data.Available = true;
                        break;
                    case 1:
                        BinaryDataManager.Instance.Character1Data.Available = true;
                        break;
                    case 2:
                        BinaryDataManager.Instance.Character2Data.Available = true;
                        break;
                    case 3:
                        BinaryDataManager.Instance.Character3Data.Available = true;
                        break;
                    case 4:
                        BinaryDataManager.Instance.Character4Data.Available = true;
                        break;
                    case 5:
                        BinaryDataManager.Instance.Character5Data.Available = true;
                        break;
                }
                // After the hero is flagged available, this bumps the unlock statistic, hides the
                // unlock and try buttons, clears the lock icon, makes the hero the play hero and
                // pushes the unlock quest progress.
                BinaryDataManager.Instance.GameStatistics.CharacterUnlocked++;
                buttonUnlock.SetActive(false);
                buttonTry.SetActive(false);
                ShowCharacterUnlockStatus(currentShowedID);
                SelectMainCharacter();
                StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKCHARACTER));
                AnalyticsManager.Instance.SendEvent("Unlock Hero", "On Click", "hero " + currentShowedID);
            } else {
                SoundManager.Instance.MakeSFXUISound(SFXUI.NOT_AVAILABLE);
            }
        }

        /// <summary>
        /// Called from DonePurchaseCallback after currentShowedID has been set to the bought hero.
        /// SelectMainCharacter reads currentShowedID, so the bought hero becomes the play hero.
        /// </summary>
        public void SuccessUnlockCharacter(int characterID) {
            SoundManager.Instance.MakeSFXUISound(SFXUI.BUY_ITEM);
            buttonUnlock.SetActive(false);
            buttonTry.SetActive(false);
            listVisualCharacterInfo[characterID].iconLock.SetActive(false);
            SelectMainCharacter();
            StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKCHARACTER));
            BinaryDataManager.Instance.GameStatistics.CharacterUnlocked++;
            AnalyticsManager.Instance.SendEvent("Unlock Hero", "On Click", "hero " + characterID);
        }

        public void TryUpgradeSkill(int skillID)
        {
            // Upgrades need an unlocked hero. CheckForAvailableCharacter also flashes the unlock
            // button when it refuses.
            if (!CheckForAvailableCharacter()) {
                return;
            }
            // While the upgrade effect is still playing, further taps are ignored, so one effect
            // run covers at most one purchased level.
            if (listSkillInfo[skillID].upgradeFx.isPlaying) {
                return;
            }
            // The price is the one stored on the skill's current level entry, so a skill at level
            // 2 costs SkillDataLevel[1].Price to raise to level 3.
            int priceUpgrade = GetSkillUpgradePrice(skillID);
            if (canvasAsset.CheckForGoldConsume(priceUpgrade)) {
                canvasAsset.ModifyGoldAsset(-priceUpgrade);
                SoundManager.Instance.MakeSFXUISound(SFXList.UPGRADE);
                listSkillInfo[skillID].upgradeFx.Play();
                switch (currentShowedID) {
                    case 0:
                        BinaryDataManager.Instance.Character0Data.LevelSkill[skillID]++;
                        break;
                    case 1:
                        BinaryDataManager.Instance.Character1Data.LevelSkill[skillID]++;
                        break;
                    case 2:
                        BinaryDataManager.Instance.Character2Data.LevelSkill[skillID]++;
                        break;
                    case 3:
                        BinaryDataManager.Instance.Character3Data.LevelSkill[skillID]++;
                        break;
                    case 4:
                        BinaryDataManager.Instance.Character4Data.LevelSkill[skillID]++;
                        break;
                    case 5:
                        BinaryDataManager.Instance.Character5Data.LevelSkill[skillID]++;
                        break;
                }
                // Refreshing re-reads the new level, so the shown price, the level count and the
                // max icon all follow the upgrade.
                ShowSkillInfo(currentShowedID);
                AnalyticsManager.Instance.SendEvent("Upgrade Skill Hero " + currentShowedID, "On Click", "Skill " + skillID);
            } else {
                SoundManager.Instance.MakeSFXUISound(SFXList.REFUSED);
            }
        }

        /// <summary>
        /// LevelSkill values are one-based, and each level entry holds the cost of moving past that
        /// level. For example, LevelSkill 1 reads SkillDataLevel[0].Price. A hero ID outside 0 to 5
        /// yields 0.
        /// </summary>
        int GetSkillUpgradePrice (int skillID) {
            switch (currentShowedID)
            {
                case 0:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character0Data.LevelSkill[skillID] - 1].Price;
                case 1:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character1Data.LevelSkill[skillID] - 1].Price;
                case 2:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character2Data.LevelSkill[skillID] - 1].Price;
                case 3:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character3Data.LevelSkill[skillID] - 1].Price;
                case 4:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character4Data.LevelSkill[skillID] - 1].Price;
                case 5:
                    return listSkillInfo[skillID].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character5Data.LevelSkill[skillID] - 1].Price;
            }
            return 0;
        }

        public void SelectMainCharacter()
        {
            // Does nothing when the shown hero is already the play hero.
            if (GameplayConstructor.Instance.HeroID == currentShowedID) {
                return;
            }
            // Clears the tick on the old play hero, moves HeroID, ticks the new one, hides the
            // select button, swaps the menu model and saves the choice to SelectedPlayCharacter,
            // so it survives into Start next time.
            listVisualCharacterInfo[GameplayConstructor.Instance.HeroID].iconSelected.SetActive(false);
            GameplayConstructor.Instance.HeroID = currentShowedID;
            listVisualCharacterInfo[GameplayConstructor.Instance.HeroID].iconSelected.SetActive(true);
            buttonSelect.gameObject.SetActive(false);
            ShowSelectedMainHero(currentShowedID);
            BinaryDataManager.Instance.SelectedPlayCharacter.HeroID = currentShowedID;
            AnalyticsManager.Instance.SendEvent("Select Hero", "On Click", "Hero " + currentShowedID);
        }

        public void SelectMainCharacter(int charID)
        {
            // Same as the overload without an argument, except that it first makes charID the
            // shown hero. It returns before doing so when charID is already the play hero, which
            // leaves currentShowedID unchanged.
            if (GameplayConstructor.Instance.HeroID == charID) {
                return;
            }
            currentShowedID = charID;
            listVisualCharacterInfo[GameplayConstructor.Instance.HeroID].iconSelected.SetActive(false);
            GameplayConstructor.Instance.HeroID = currentShowedID;
            listVisualCharacterInfo[GameplayConstructor.Instance.HeroID].iconSelected.SetActive(true);
            buttonSelect.gameObject.SetActive(false);
            ShowSelectedMainHero(currentShowedID);
            BinaryDataManager.Instance.SelectedPlayCharacter.HeroID = currentShowedID;
            AnalyticsManager.Instance.SendEvent("Select Hero", "On Click", "Hero " + charID);
        }

        //**********EVENT
        public override void CacheComponent(CanvasController cc)
        {
            // The base call comes first, then the static menu event is hooked. UnsetStaticEventUI
            // removes the same handler.
            base.CacheComponent(cc);
            //Set Static Event
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
        }

        public override void UnsetStaticEventUI()
        {
            //Unset Static Event
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }


        /// <summary>
        /// Applies the play hero's stats to MainCharacterData. It adds a fixed health amount (4 for
        /// hero 0, 5 for heroes 1 to 5), adds the hero's gold bonus, and registers its score bonus
        /// under the localized "Character word" label. It then copies each skill's duration and
        /// cooldown from the hero's current level entry. Health and gold are added rather than set,
        /// so each call stacks on MainCharacterData's existing values. Skill values come from
        /// listSkillInfo's manualSkillData, which holds whatever ShowSkillInfo last loaded.
        /// </summary>
        public void SetMainCharacterIndex() {
            switch (GameplayConstructor.Instance.HeroID) {
                case 0:
                    MainCharacterData.Instance.Health += 4;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character0Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character0Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character0Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character0Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
                case 1:
                    MainCharacterData.Instance.Health += 5;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character1Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character1Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character1Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character1Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
                case 2:
                    MainCharacterData.Instance.Health += 5;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character2Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character2Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character2Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character2Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
                case 3:
                    MainCharacterData.Instance.Health += 5;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character3Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character3Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character3Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character3Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
                case 4:
                    MainCharacterData.Instance.Health += 5;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character4Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character4Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character4Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character4Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
                case 5:
                    MainCharacterData.Instance.Health += 5;
                    MainCharacterData.Instance.GoldBonusFactor += BinaryDataManager.Instance.Character5Data.GoldBonus;
                    MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), BinaryDataManager.Instance.Character5Data.ScoreBonus);
                    for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                        MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character5Data.LevelSkill[i] - 1].Duration;
                        MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[BinaryDataManager.Instance.Character5Data.LevelSkill[i] - 1].Cooldown;
                    }
                    break;
            }
        }

        /// <summary>
        /// Called by name through Invoke in TryCharacter, so renaming it would silently break that
        /// delayed call.
        /// </summary>
        public void StartGame()
        {
            heroMenu.GetComponent<Animator>().SetTrigger(startClip);
        }

        /// <summary>
        /// Fills the detail panel for skill slot ID of the shown hero. currentLevelID is a
        /// zero-based index, and for an unknown hero it stays 0, giving level 1. For example, with
        /// 5 levels and LevelSkill 3, the index is 2, the panel shows Level 3, and the next column
        /// shows Level 4 from index 3.
        /// </summary>
        public void ShowSkillInfoDetail(int ID)
        {
            skillName.text = SoundManager.Instance.GetString(listSkillInfo[ID].manualSkillData.SkillName);
            int currentLevelID = 0;
            int maxLevelID = listSkillInfo[ID].manualSkillData.SkillDataLevel.Length;
            switch (currentShowedID)
            {
                case 0:
                    currentLevelID = BinaryDataManager.Instance.Character0Data.LevelSkill[ID] - 1;
                    break;
                case 1:
                    currentLevelID = BinaryDataManager.Instance.Character1Data.LevelSkill[ID] - 1;
                    break;
                case 2:
                    currentLevelID = BinaryDataManager.Instance.Character2Data.LevelSkill[ID] - 1;
                    break;
                case 3:
                    currentLevelID = BinaryDataManager.Instance.Character3Data.LevelSkill[ID] - 1;
                    break;
                case 4:
                    currentLevelID = BinaryDataManager.Instance.Character4Data.LevelSkill[ID] - 1;
                    break;
                case 5:
                    currentLevelID = BinaryDataManager.Instance.Character5Data.LevelSkill[ID] - 1;
                    break;
                default:
                    break;
            }
            currentLevel.text = string.Format("{0} {1}", SoundManager.Instance.GetString("Level word"), currentLevelID + 1);
            currentDuration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[currentLevelID].Duration);
            currentCooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[currentLevelID].Cooldown);

            // The next column exists only while a higher entry remains. At LevelSkill 5 of 5, the
            // index is 4, which is not below 4, so the next texts are blanked.
            if (currentLevelID < maxLevelID - 1) {
                nextLevel.text = string.Format("{0} {1}", SoundManager.Instance.GetString("Level word"), currentLevelID + 2);
                nextDuration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[currentLevelID + 1].Duration);
                nextCooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[currentLevelID + 1].Cooldown);
            } else {
                nextLevel.text = string.Empty;
                nextDuration.text = string.Empty;
                nextCooldown.text = string.Empty;
            }

            skillDetailPanel.SetActive(true);
        }

        /// <summary>
        /// Starts a trial run of the shown hero without unlocking it. GameMode is switched to the
        /// trial mode, and HeroID is set to the shown hero without saving it to
        /// SelectedPlayCharacter. Every skill is set to its last level's duration and cooldown,
        /// whatever levels the player owns.
        /// </summary>
        public void TryCharacter()
        {
            buttonTry.SetActive(false);
            GameplayConstructor.Instance.GameMode = GameMode.TRYCHARACTER;
            GameplayConstructor.Instance.HeroID = currentShowedID;
            for (int i = 0; i < MainCharacterData.Instance.ListSkill.Length; i++) {
                int maxLevel = listSkillInfo[i].manualSkillData.SkillDataLevel.Length;
                MainCharacterData.Instance.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[maxLevel - 1].Duration;
                MainCharacterData.Instance.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[maxLevel - 1].Cooldown;
            }
            // In this mode, health gets the hero's stored Health value added, where
            // SetMainCharacterIndex uses a fixed amount instead.
            switch (currentShowedID) {
                case 0:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character0Data.Health;
                    break;
                case 1:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character1Data.Health;
                    break;
                case 2:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character2Data.Health;
                    break;
                case 3:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character3Data.Health;
                    break;
                case 4:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character4Data.Health;
                    break;
                case 5:
                    MainCharacterData.Instance.Health += BinaryDataManager.Instance.Character5Data.Health;
                    break;
            }
            // Shows the hero's menu model, hides every menu canvas, plays the start clip on that
            // model after 0.3 s and begins loading the gameplay scene.
            ShowSelectedMainHero(currentShowedID);
            canvasController.InvokeSpecifyCanvas(EMenuCanvas.NONE);
            currentHeroMenu = currentShowedID;
            Invoke("StartGame", 0.3f);
            StartCoroutine(canvasController.DoLoadSceneGameplayCoroutine());
        }

        //*********************************PRIVATE METHOD*********************************
        void LoadSpecificCharacterInitData(int characterID) {
            // Clearing first means a failed load leaves null instead of the previous hero's data.
            // ID 3, for example, loads "Character Initialization Data/Character 3".
            characterInitData = null;
            characterInitData = Resources.Load<CharacterInitialization>(string.Format("Character Initialization Data/Character {0}", characterID));
            if (characterInitData == null) {
                Debug.LogError("WTF");
            }
        }

        void ShowModel(int characterID)
        {
            // Setting currentShowedID here is what makes SelectCharacterToShow switch the shown
            // hero. These asset names are one-based, so ID 0 loads "hero1 back" and "Preview Hero
            // 1".
            currentShowedID = characterID;
            imageHeroBack.sprite = Resources.Load<Sprite>(string.Format("Texture Canvas Hero/hero{0} back", characterID + 1));
            // Resizes the back image to the sprite's own pixel size, since the sprites can differ
            // between heroes.
            imageHeroBack.SetNativeSize();
            Destroy(previewModel);
            previewModel = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/Hero In Shop/Preview Hero {0}", characterID + 1)));
            // The new preview is parented under rootPreview, then placed at its origin and scaled
            // up 120 times in local space.
            previewModel.transform.parent = rootPreview;
            previewModel.transform.localPosition = Vector3.zero;
            previewModel.transform.localScale = 120 * Vector3.one;
        }

        void ShowCharacterInfo(int characterID)
        {
            // Bonuses are stored as fractions and shown as percentages, so a ScoreBonus of 0.15
            // displays "+15%". Health is shown as stored. An ID outside 0 to 5 leaves these texts
            // as they were.
            switch (characterID) {
                case 0:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character0Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character0Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character0Data.GoldBonus * 100f);
                    break;
                case 1:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character1Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character1Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character1Data.GoldBonus * 100f);
                    break;
                case 2:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character2Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character2Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character2Data.GoldBonus * 100f);
                    break;
                case 3:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character3Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character3Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character3Data.GoldBonus * 100f);
                    break;
                case 4:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character4Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character4Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character4Data.GoldBonus * 100f);
                    break;
                case 5:
                    textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), BinaryDataManager.Instance.Character5Data.Health);
                    textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), BinaryDataManager.Instance.Character5Data.ScoreBonus * 100f);
                    textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), BinaryDataManager.Instance.Character5Data.GoldBonus * 100f);
                    break;
            }
            // Reads characterInitData, so it relies on LoadSpecificCharacterInitData having run
            // for this hero first.
            heroName.text = characterInitData.HeroName;
        }

        void ShowSkillInfo(int characterID)
        {
            // For each slot, this loads that hero's skill asset, for example "Manual Skill
            // Data/Character 2/Skill 0" for hero 2, slot 0. It then shows the icon, name, level as
            // "current/count", and the duration and cooldown of the current level entry.
            for (int i = 0; i < listSkillInfo.Count; i++) {
                listSkillInfo[i].manualSkillData = Resources.Load<ManualSkillData>(string.Format("Manual Skill Data/Character {0}/Skill {1}", characterID, i));
                listSkillInfo[i].iconSkill.sprite = listSkillInfo[i].manualSkillData.spriteSkill;
                listSkillInfo[i].skillName.text = SoundManager.Instance.GetString(listSkillInfo[i].manualSkillData.SkillName);

                int levelSkill = 0;
                switch (characterID) {
                    case 0:
                        levelSkill = BinaryDataManager.Instance.Character0Data.LevelSkill[i];
                        break;
                    case 1:
                        levelSkill = BinaryDataManager.Instance.Character1Data.LevelSkill[i];
                        break;
                    case 2:
                        levelSkill = BinaryDataManager.Instance.Character2Data.LevelSkill[i];
                        break;
                    case 3:
                        levelSkill = BinaryDataManager.Instance.Character3Data.LevelSkill[i];
                        break;
                    case 4:
                        levelSkill = BinaryDataManager.Instance.Character4Data.LevelSkill[i];
                        break;
                    case 5:
                        levelSkill = BinaryDataManager.Instance.Character5Data.LevelSkill[i];
                        break;
                }
                // levelSkill is one-based, so level 1 reads entry 0. The count shown is the number
                // of level entries.
                listSkillInfo[i].levelSkill.text = string.Format("{0}: <color=#08F700FF>{1}/{2}</color>", SoundManager.Instance.GetString("Level word"), levelSkill, listSkillInfo[i].manualSkillData.SkillDataLevel.Length);
                listSkillInfo[i].duration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[i].manualSkillData.SkillDataLevel[levelSkill - 1].Duration);
                listSkillInfo[i].cooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[i].manualSkillData.SkillDataLevel[levelSkill - 1].Cooldown);
                // At the last level, the upgrade button is hidden and the max icon shown.
                // Otherwise the price of the current entry is shown.
                if (levelSkill == listSkillInfo[i].manualSkillData.SkillDataLevel.Length) {
                    listSkillInfo[i].buttonUpgrade.SetActive(false);
                    listSkillInfo[i].maxIcon.SetActive(true);
                } else {
                    listSkillInfo[i].maxIcon.SetActive(false);
                    listSkillInfo[i].price.text = listSkillInfo[i].manualSkillData.SkillDataLevel[levelSkill - 1].Price.ToString();
                    listSkillInfo[i].buttonUpgrade.SetActive(true);
                }
            }
        }

        void PresentUnlockStatus(int characterID)
        {
            // Heroes 0, 1 and 5 are priced in gold with the coin icon. Heroes 2, 3 and 4 show a
            // dollar amount without the coin, matching UnlockCharacter's routing of those IDs to
            // in-app purchase. Init data is reloaded only for a locked hero.
            bool available = false;
            switch (characterID) {
                case 0:
                    available = BinaryDataManager.Instance.Character0Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(true);
                        textPrice.text = characterInitData.UnlockPrice.ToString();
                    }
                    break;
                case 1:
                    available = BinaryDataManager.Instance.Character1Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(true);
                        textPrice.text = characterInitData.UnlockPrice.ToString();
                    }
                    break;
                case 2:
                    available = BinaryDataManager.Instance.Character2Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(false);
                        textPrice.text = string.Format("<color=#FFD827FF>${0}</color>", characterInitData.UnlockPrice);
                    }
                    break;
                case 3:
                    available = BinaryDataManager.Instance.Character3Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(false);
                        textPrice.text = string.Format("<color=#FFD827FF>${0}</color>", characterInitData.UnlockPrice);
                    }
                    break;
                case 4:
                    available = BinaryDataManager.Instance.Character4Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(false);
                        textPrice.text = string.Format("<color=#FFD827FF>${0}</color>", characterInitData.UnlockPrice);
                    }
                    break;
                case 5:
                    available = BinaryDataManager.Instance.Character5Data.Available;
                    if (!available) {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(true);
                        textPrice.text = characterInitData.UnlockPrice.ToString();
                    }
                    break;
                default:
                    // An ID outside 0 to 5 returns before any button is touched.
                    return;
            }
            // Unlock and try are offered only while the hero is locked.
            buttonUnlock.SetActive(!available);
            buttonTry.SetActive(!available);
            // Select is offered only for an unlocked hero other than the one set to play.
            buttonSelect.SetActive(available && currentShowedID != GameplayConstructor.Instance.HeroID);
        }

        void ShowCharacterUnlockStatus(int characterID)
        {
            // Shows the padlock on a hero's list entry while that hero is locked. IDs outside 0 to
            // 5 change nothing.
            switch (characterID) {
                case 0:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character0Data.Available);
                    break;
                case 1:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character1Data.Available);
                    break;
                case 2:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character2Data.Available);
                    break;
                case 3:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character3Data.Available);
                    break;
                case 4:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character4Data.Available);
                    break;
                case 5:
                    listVisualCharacterInfo[characterID].iconLock.SetActive(!BinaryDataManager.Instance.Character5Data.Available);
                    break;
            }
        }

        //**********Event method
        protected override void InvokeCanvasCallback(EMenuCanvas canvas) {
            // When this canvas is requested while hidden, the panel is rebuilt for the play hero,
            // not the last shown one, and the canvas is revealed 0.3 s later. A request for any
            // other canvas hides this one. The isShowing flag keeps repeated requests from
            // rebuilding or hiding twice.
            if (canvas == thisCanvas) {
                if (!isShowing) {
                    isShowing = true;
                    SelectCharacterToShow(GameplayConstructor.Instance.HeroID);
                    Invoke("ShowCanvas", 0.3f);
                }
            } else {
                if (isShowing) {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        /// <summary>
        /// Flashes the unlock button three times, each pulse 0.08 s pink then 0.08 s white, taking
        /// about 0.48 s and ending white.
        /// </summary>
        IEnumerator MakeEffectButtonUnlockCoroutine() {
            var imageUnlock = buttonUnlock.GetComponent<Image>();
            Color pink = new Color(1f, 0.5f, 0.5f, 1f);
            for (int i = 0; i < 3; i++) {
                yield return new WaitForSeconds(0.08f);
                imageUnlock.color = pink;
                yield return new WaitForSeconds(0.08f);
                imageUnlock.color = Color.white;
            }
        }

        bool CheckForAvailableCharacter () {
            // Returns true only when the shown hero is unlocked. A locked hero, or an ID outside 0
            // to 5, starts the unlock-button flash and returns false.
            switch (currentShowedID) {
                case 0:
                    if (BinaryDataManager.Instance.Character0Data.Available) {
                        return true;
                    }
                    break;
                case 1:
                    if (BinaryDataManager.Instance.Character1Data.Available) {
                        return true;
                    }
                    break;
                case 2:
                    if (BinaryDataManager.Instance.Character2Data.Available) {
                        return true;
                    }
                    break;
                case 3:
                    if (BinaryDataManager.Instance.Character3Data.Available) {
                        return true;
                    }
                    break;
                case 4:
                    if (BinaryDataManager.Instance.Character4Data.Available) {
                        return true;
                    }
                    break;
                case 5:
                    if (BinaryDataManager.Instance.Character5Data.Available) {
                        return true;
                    }
                    break;
            }
            StartCoroutine(MakeEffectButtonUnlockCoroutine());
            return false;
        }

        void DonePurchaseCallback(string item) {
            // Maps each completed purchase ID to a hero from 1 to 5, and several IDs share a hero.
            // currentShowedID is set before SuccessUnlockCharacter because its SelectMainCharacter
            // call reads it. Unlisted IDs are ignored.
            switch (item)
            {
                case "com.pelvetro.stickmanrevenge.salepack1":
                    currentShowedID = 1;
                    SuccessUnlockCharacter(1);
                    break;
                case "com.pelvetro.stickmanrevenge.hero3":
                case "com.pelvetro.stickmanrevenge.hero3.sale":
                case "com.pelvetro.stickmanrevenge.salepack2":
                    currentShowedID = 2;
                    SuccessUnlockCharacter(2);
                    break;
                case "com.pelvetro.stickmanrevenge.hero4":
                case "com.pelvetro.stickmanrevenge.salepack3":
                    currentShowedID = 3;
                    SuccessUnlockCharacter(3);
                    break;
                case "com.pelvetro.stickmanrevenge.hero5":
                case "com.pelvetro.stickmanrevenge.salepack4":
                    currentShowedID = 4;
                    SuccessUnlockCharacter(4);
                    break;
                case "com.pelvetro.stickmanrevenge.hero6":
                case "com.pelvetro.stickmanrevenge.salepack5":
                    currentShowedID = 5;
                    SuccessUnlockCharacter(5);
                    break;
            }
        }
    }
}
