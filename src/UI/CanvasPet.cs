/*
 * Runs the pet screen. Each pet row shows config data loaded from Resources together with saved
 * PetData. A pet is summoned by spending gold (pet 0) or that pet's own material (pets 1 to 5).
 * Stamina can be exchanged for materials. The selected pet's bonuses are added to
 * MainCharacterData. Pet ids 0 to 5 link several things: the position in listVisualPetInfo, the
 * saved slot returned by GetPetData, and the material used in the 1 to 5 switches. Saved state is
 * read and written through BinaryDataManager. Code that reads a row's manualPetData depends on
 * ShowPetInfo having loaded that row first.
 */
using System;
using DG.Tweening;
using Gameplay;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CanvasPet : MenuCanvas
    {
        /// <summary>
        /// canvasAsset performs the gold and stamina checks and changes. canvasQuest receives the
        /// UNLOCKPET progress update after a summon.
        /// </summary>
        public CanvasAsset canvasAsset;
        public CanvasQuest canvasQuest;

        [Space(10)]
        [Header("Material Text Price")]
        [SerializeField] private Text textHeadstonePrice;
        [SerializeField] private Text textDogBonePrice;
        [SerializeField] private Text textHotdogPrice;
        [SerializeField] private Text textFireTailPrice;
        [SerializeField] private Text textIceStonePrice;

        [Space(10)]
        [Header("Material Text Value")]
        [SerializeField] private Text textHeadstoneValue;
        [SerializeField] private Text textDogBoneValue;
        [SerializeField] private Text textHotdogValue;
        [SerializeField] private Text textFireTailValue;
        [SerializeField] private Text textIceStoneValue;

        [Space(10)]
        [Header("Material Exchange Rate")]
        [SerializeField] private Text textHeadstoneExchange;
        [SerializeField] private Text textDogBoneExchange;
        [SerializeField] private Text textHotdogExchange;
        [SerializeField] private Text textFireTailExchange;
        [SerializeField] private Text textIceStoneExchange;

        /// <summary>
        /// Stamina spent for one unit of material in ExchangeMaterial, for material ids 1 to 5 in
        /// order. These fields are serialized, so inspector values replace the defaults.
        /// </summary>
        [SerializeField] private int headstoneExchangeRate = 4;
        [SerializeField] private int dogBoneExchangeRate = 5;
        [SerializeField] private int hotDogExchangeRate = 6;
        [SerializeField] private int fireTailExchangeRate = 7;
        [SerializeField] private int iceStoneExchangeRate = 8;

        /// <summary>
        /// Holds one entry per pet, indexed by pet id. Ids 0 to 5 must line up with GetPetData's
        /// slots, so the list order matters.
        /// </summary>
        public List<VisualPetInfo> listVisualPetInfo = new List<VisualPetInfo>();

        /// <summary>
        /// Index of the pet whose upgrade button is visible. A negative value means no pet is
        /// selected.
        /// </summary>
        private int currentSelectedPlay;

        public void Start()
        {
            currentSelectedPlay = BinaryDataManager.Instance.SelectedPlayCharacter.PetID;
            GameplayConstructor.Instance.PetID = currentSelectedPlay;
            // currentSelectedPlay already equals the id here, so SelectMainPet hides and re-shows
            // the same upgrade button and also sends a select analytics event at startup.
            SelectMainPet(currentSelectedPlay);
            // Started as a coroutine so row loading is spread across fixed updates.
            StartCoroutine(ShowPetInfo());
            ShowExchangeRate();
        }

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
        }

        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }

        /// <summary>
        /// A negative id is ignored. Otherwise the previous pet's upgrade button is hidden and the
        /// new one shown. The choice is then written both to GameplayConstructor for the run and to
        /// the saved SelectedPlayCharacter. petID must be below listVisualPetInfo.Count.
        /// </summary>
        public void SelectMainPet(int petID)
        {
            if (petID < 0)
                return;

            if(currentSelectedPlay >= 0)
                listVisualPetInfo[currentSelectedPlay].buttonUpgrade.SetActive(false);

            GameplayConstructor.Instance.PetID = petID;
            currentSelectedPlay = petID;
            listVisualPetInfo[currentSelectedPlay].buttonUpgrade.SetActive(true);

            BinaryDataManager.Instance.SelectedPlayCharacter.PetID = petID;
            AnalyticsManager.Instance.SendEvent("Select Pet", "On Click", "Pet " + petID);
        }

        /// <summary>
        /// Adds the selected pet's bonuses onto MainCharacterData. Level-based abilities come from
        /// PetAbilityLevel[level - 1], so level 1 reads entry 0 and a level of 0 would index -1.
        /// Special abilities apply at every level. Each call adds again, because nothing here
        /// resets the factors.
        /// </summary>
        public void SetMainCharacterIndex()
        {
            if (GameplayConstructor.Instance.PetID < 0)
                return;

            var level = GetPetData(GameplayConstructor.Instance.PetID).Level;
            var manualPetData = listVisualPetInfo[GameplayConstructor.Instance.PetID].manualPetData;
            for (var i = 0; i < manualPetData.PetAbilityLevel[level - 1].ListPetAbility.Count; i++)
            {
                switch (manualPetData.PetAbilityLevel[level - 1].ListPetAbility[i].EPetAbility)
                {
                    case EPetAbility.BONUS_GOLD:
                        MainCharacterData.Instance.GoldBonusFactor += manualPetData.PetAbilityLevel[level - 1].ListPetAbility[i].BonusValue;
                        break;

                    case EPetAbility.BONUS_SCORE:
                        // The score bonus is registered under a label built from the "Pet bonus
                        // word" string followed by the pet's name.
                        MainCharacterData.Instance.AddScoreSourceBonus(SoundManager.Instance.GetString("Pet bonus word") + manualPetData.PetName, manualPetData.PetAbilityLevel[level - 1].ListPetAbility[i].BonusValue);
                        break;
                }
            }

            // Special abilities of any other kind fall through the default case and are ignored.
            for (var i = 0; i < manualPetData.ListSpecialAbility.Count; i++)
            {
                switch (manualPetData.ListSpecialAbility[i].EPetAbility)
                {
                    case EPetAbility.BONUS_HEALTH:
                        // The cast truncates, so a BonusValue of 1.9 adds 1 health.
                        MainCharacterData.Instance.Health += (int)manualPetData.ListSpecialAbility[i].BonusValue;
                        break;
                    case EPetAbility.REDUCECOOLDOWN:
                        MainCharacterData.Instance.ReduceCoolDownFactor += manualPetData.ListSpecialAbility[i].BonusValue;
                        break;
                    case EPetAbility.INCREASEDURATION:
                        MainCharacterData.Instance.IncreaseDurationFactor += manualPetData.ListSpecialAbility[i].BonusValue;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The steps run in order: the price is checked, then spent, and only then is the pet
        /// marked available and the unlock counter raised. A failed check plays the not-available
        /// sound and returns. For material pets, the failed check also flashes the price label.
        /// </summary>
        public void SummonAPet(int petID)
        {
            // SummonPrice is counted in gold for pet 0 and in that pet's own material for pets 1
            // to 5.
            var summonPrice = listVisualPetInfo[petID].manualPetData.SummonPrice;

            if(!CheckForConsumeMaterial(petID, summonPrice))
            {
                SoundManager.Instance.MakeSFXUISound(SFXUI.NOT_AVAILABLE);
                return;
            }

            // A negated price spends the amount through ModifyMaterialData, which also refreshes
            // the labels.
            ModifyMaterialData(petID, -summonPrice);
            SoundManager.Instance.MakeSFXUISound(SFXUI.BUY_ITEM);
            GetPetData(petID).Available = true;
            BinaryDataManager.Instance.GameStatistics.PetUnlocked++;

            // The select and summon buttons are swapped from the freshly written Available flag.
            listVisualPetInfo[petID].buttonSelect.SetActive(GetPetData(petID).Available);
            listVisualPetInfo[petID].buttonSummon.SetActive(!GetPetData(petID).Available);

            // The pet becomes selected only after the 0.5 s effect in EffectSummon, not at this
            // point.
            StartCoroutine(EffectSummon(petID));

            // Quest progress for unlocking a pet is updated in its own coroutine.
            StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKPET));

            AnalyticsManager.Instance.SendEvent("Unlock Pet", "On Click", "Pet " + petID);
        }

        /// <summary>
        /// Plays the summon particles, waits 0.5 s, then turns the silhouette white and selects the
        /// pet.
        /// </summary>
        private IEnumerator EffectSummon(int petID)
        {
            listVisualPetInfo[petID].fxSummon.Play();
            yield return new WaitForSeconds(0.5f);
            listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
            SelectMainPet(petID);
        }

        /// <summary>
        /// Waits one FixedUpdate, then loads one pet per FixedUpdate to spread the Resources.Load
        /// calls across frames. With 6 pets this takes 7 waits.
        /// </summary>
        private IEnumerator ShowPetInfo()
        {
            yield return new WaitForFixedUpdate();
            for(int i = 0; i < listVisualPetInfo.Count; i++)
            {
                ShowSpecificPetInfo(i);
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Maps ids 0 to 5 to the six saved pet slots. Any other id receives a new, unstored
        /// PetData that is locked at level 1, so changes made to it are lost.
        /// </summary>
        private PetData GetPetData(int petID)
        {
            switch(petID)
            {
                case 0:
                    return BinaryDataManager.Instance.Pet0Data;
                case 1:
                    return BinaryDataManager.Instance.Pet1Data;
                case 2:
                    return BinaryDataManager.Instance.Pet2Data;
                case 3:
                    return BinaryDataManager.Instance.Pet3Data;
                case 4:
                    return BinaryDataManager.Instance.Pet4Data;
                case 5:
                    return BinaryDataManager.Instance.Pet5Data;
                default:
                    return new PetData();
            }
        }

        /// <summary>
        /// The resource path is "Manual Pet Data/Pet " followed by the id, for example "Manual Pet
        /// Data/Pet 3". A missing asset yields null and the next line throws; an asset of another
        /// type makes the cast throw. The level label reads current/max, such as "2/5".
        /// </summary>
        private void ShowSpecificPetInfo(int petID)
        {
            listVisualPetInfo[petID].manualPetData = (ManualPetData)Resources.Load("Manual Pet Data/Pet " + petID);
            listVisualPetInfo[petID].name.text = listVisualPetInfo[petID].manualPetData.PetName;
            listVisualPetInfo[petID].level.text = string.Format("{0}/{1}", GetPetData(petID).Level, listVisualPetInfo[petID].manualPetData.MaxLevelPet);

            listVisualPetInfo[petID].buttonSelect.SetActive(GetPetData(petID).Available);
            listVisualPetInfo[petID].buttonSummon.SetActive(!GetPetData(petID).Available);

            // Locked pets appear as a black silhouette and get their price label filled. Unlocked
            // pets are shown in white.
            if(!GetPetData(petID).Available)
            {
                listVisualPetInfo[petID].skeletonGraphic.color = Color.black;
                PresentMaterialAsset(petID);
            }
            else
            {
                listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
            }
        }

        /// <summary>
        /// Moves only the visuals to the unlocked state. The saved PetData is not changed here.
        /// </summary>
        public void PresentUnlockStatusFromDetail(int petID)
        {
            listVisualPetInfo[petID].buttonSelect.SetActive(true);
            listVisualPetInfo[petID].buttonSummon.SetActive(false);
            listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
        }

        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if(canvas == thisCanvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    // isShowing is set before the 0.3 s delayed ShowCanvas, so repeated events for
                    // this canvas queue only one call.
                    Invoke("ShowCanvas", 0.3f);
                }
            }
            else
            {
                if(isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                    // After hiding, a generation 0 garbage collection is requested.
                    System.GC.Collect(0);
                }
            }
        }

        /// <summary>
        /// Only checks and never spends. Pet 0 is checked against gold through canvasAsset; pets 1
        /// to 5 are each checked against their own material. For example, a price of 10 with 7
        /// headstones returns false and flashes textHeadstonePrice. Unknown ids return false.
        /// </summary>
        private bool CheckForConsumeMaterial(int petID, int consume)
        {
            switch(petID)
            {
                case 0:
                    if(!canvasAsset.CheckForGoldConsume(consume))
                    {
                        return false;
                    }
                    return true;

                case 1:
                    if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial)
                    {
                        return true;
                    }
                    StartCoroutine(DoMaterialPriceCoroutine(petID));
                    return false;

                case 2:
                    if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial)
                    {
                        return true;
                    }
                    StartCoroutine(DoMaterialPriceCoroutine(petID));
                    return false;

                case 3:
                    if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial)
                    {
                        return true;
                    }
                    StartCoroutine(DoMaterialPriceCoroutine(petID));
                    return false;

                case 4:
                    if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial)
                    {
                        return true;
                    }
                    StartCoroutine(DoMaterialPriceCoroutine(petID));
                    return false;

                case 5:
                    if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial)
                    {
                        return true;
                    }
                    StartCoroutine(DoMaterialPriceCoroutine(petID));
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Makes three pink-then-white flashes of 0.08 s per phase, about 0.48 s in total, always
        /// ending white. Pet 0 has no shared price label, so nothing flashes for it.
        /// </summary>
        private IEnumerator DoMaterialPriceCoroutine(int petID)
        {
            var colorPink = new Color(1.0f, 0.3f, 0.3f, 1.0f);
            switch(petID)
            {
                case 0:
                    break;

                case 1:
                    for(var i = 0; i < 3; i++)
                    {
                        textHeadstonePrice.color = colorPink;
                        yield return new WaitForSeconds(0.08f);
                        textHeadstonePrice.color = Color.white;
                        yield return new WaitForSeconds(0.08f);
                    }
                    break;

                case 2:
                    for (var i = 0; i < 3; i++)
                    {
                        textDogBonePrice.color = colorPink;
                        yield return new WaitForSeconds(0.08f);
                        textDogBonePrice.color = Color.white;
                        yield return new WaitForSeconds(0.08f);
                    }
                    break;

                case 3:
                    for (var i = 0; i < 3; i++)
                    {
                        textHotdogPrice.color = colorPink;
                        yield return new WaitForSeconds(0.08f);
                        textHotdogPrice.color = Color.white;
                        yield return new WaitForSeconds(0.08f);
                    }
                    break;

                case 4:
                    for (var i = 0; i < 3; i++)
                    {
                        textFireTailPrice.color = colorPink;
                        yield return new WaitForSeconds(0.08f);
                        textFireTailPrice.color = Color.white;
                        yield return new WaitForSeconds(0.08f);
                    }
                    break;

                case 5:
                    for (var i = 0; i < 3; i++)
                    {
                        textIceStonePrice.color = colorPink;
                        yield return new WaitForSeconds(0.08f);
                        textIceStonePrice.color = Color.white;
                        yield return new WaitForSeconds(0.08f);
                    }
                    break;
            }
        }

        /// <summary>
        /// count is signed, so a negative value spends. The price and count labels are refreshed afterwards.
        /// </summary>
        private void ModifyMaterialData(int petID, int count)
        {
            // Pet 0 goes through canvasAsset.ModifyGoldAsset. Materials are changed directly with
            // no lower bound applied here, so callers check first, as SummonAPet does.
            switch (petID)
            {
                case 0:
                    canvasAsset.ModifyGoldAsset(count);
                    break;

                case 1:
                    BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial += count;
                    break;

                case 2:
                    BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial += count;
                    break;

                case 3:
                    BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial += count;
                    break;

                case 4:
                    BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial += count;
                    break;

                case 5:
                    BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial += count;
                    break;

                default:
                    break;
            }
            
            PresentMaterialAsset(petID);
            PresentMaterialValue();
        }

        /// <summary>
        /// Pet 0 shows its plain price on its own row. Pets 1 to 5 write to shared labels as
        /// owned/price, for example "7/10". This reads the pet's manualPetData, so that row must
        /// already be loaded.
        /// </summary>
        public void PresentMaterialAsset(int petID)
        {
            switch(petID)
            {
                case 0:
                    listVisualPetInfo[petID].textSummonPrice.text = listVisualPetInfo[petID].manualPetData.SummonPrice.ToString();
                    break;

                case 1:
                    textHeadstonePrice.text = string.Format("{0}/{1}", BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial, listVisualPetInfo[petID].manualPetData.SummonPrice);
                    break;

                case 2:
                    textDogBonePrice.text = string.Format("{0}/{1}", BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial, listVisualPetInfo[petID].manualPetData.SummonPrice);
                    break;

                case 3:
                    textHotdogPrice.text = string.Format("{0}/{1}", BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial, listVisualPetInfo[petID].manualPetData.SummonPrice);
                    break;

                case 4:
                    textFireTailPrice.text = string.Format("{0}/{1}", BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial, listVisualPetInfo[petID].manualPetData.SummonPrice);
                    break;

                case 5:
                    textIceStonePrice.text = string.Format("{0}/{1}", BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial, listVisualPetInfo[petID].manualPetData.SummonPrice);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Writes every material count as "x" followed by the number, such as "x7".
        /// </summary>
        public void PresentMaterialValue()
        {
            var asset = BinaryDataManager.Instance.PlayerInGameAsset;
            textHeadstoneValue.text = string.Format("x{0}", asset.HeadstoneMaterial);
            textDogBoneValue.text = string.Format("x{0}", asset.DogBoneMaterial);
            textHotdogValue.text = string.Format("x{0}", asset.HotdogMaterial);
            textFireTailValue.text = string.Format("x{0}", asset.FireTailMaterial);
            textIceStoneValue.text = string.Format("x{0}", asset.IceStoneMaterial);
        }

        /// <summary>
        /// Called only from Start, so changing a rate field later does not update these labels.
        /// </summary>
        private void ShowExchangeRate()
        {
            textHeadstoneExchange.text = headstoneExchangeRate.ToString();
            textDogBoneExchange.text = dogBoneExchangeRate.ToString();
            textHotdogExchange.text = hotDogExchangeRate.ToString();
            textFireTailExchange.text = fireTailExchangeRate.ToString();
            textIceStoneExchange.text = iceStoneExchangeRate.ToString();
        }

        /// <summary>
        /// materialID uses the same 1 to 5 numbering as pet ids, which is why
        /// PresentMaterialAsset(materialID) refreshes the matching price label. With the default
        /// headstone rate, 4 stamina buys one headstone. Any other id leaves the cost at 0, and the
        /// second switch adds nothing.
        /// </summary>
        public void ExchangeMaterial(int materialID)
        {
            int consumeStamina = 0;
            switch (materialID)
            {
                case 1:
                    consumeStamina = headstoneExchangeRate;
                    break;

                case 2:
                    consumeStamina = dogBoneExchangeRate;
                    break;

                case 3:
                    consumeStamina = hotDogExchangeRate;
                    break;

                case 4:
                    consumeStamina = fireTailExchangeRate;
                    break;

                case 5:
                    consumeStamina = iceStoneExchangeRate;
                    break;

                default:
                    break;
            }

            // Stamina is checked and spent before the material is added. A failed check plays the
            // not-available sound and changes nothing.
            if(!canvasAsset.CheckForConsumeStamina(consumeStamina))
            {
                SoundManager.Instance.MakeSFXUISound(SFXUI.NOT_AVAILABLE);
                return;
            }

            canvasAsset.ModifyStaminaAsset(-consumeStamina);
            SoundManager.Instance.MakeSFXUISound(SFXUI.BUY_ITEM);
            switch(materialID)
            {
                case 1:
                    BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial++;
                    break;

                case 2:
                    BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial++;
                    break;

                case 3:
                    BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial++;
                    break;

                case 4:
                    BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial++;
                    break;

                case 5:
                    BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial++;
                    break;

                default:
                    break;
            }

            PresentMaterialValue();
            PresentMaterialAsset(materialID);
        }

        /// <summary>
        /// Adds a signed value to one material and refreshes its price label. HEADSTONE maps to 1
        /// and so on through ICESTONE to 5. The x-count labels written by PresentMaterialValue are
        /// not refreshed here.
        /// </summary>
        public void ModifySpecificMaterialAsset(EPetMaterial material, int value)
        {

            switch (material)
            {
                case EPetMaterial.HEADSTONE:
                    BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial += value;
                    PresentMaterialAsset(1);
                    break;

                case EPetMaterial.DOGBONE:
                    BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial += value;
                    PresentMaterialAsset(2);
                    break;

                case EPetMaterial.HOTDOG:
                    BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial += value;
                    PresentMaterialAsset(3);
                    break;

                case EPetMaterial.FIRETAIL:
                    BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial += value;
                    PresentMaterialAsset(4);
                    break;

                case EPetMaterial.ICESTONE:
                    BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial += value;
                    PresentMaterialAsset(5);
                    break;

                default:
                    break;
            }
        }
    } 

    /// <summary>
    /// Serializable, so each entry of listVisualPetInfo can be set in the inspector. Holds one
    /// pet's config asset and the UI objects of its row.
    /// </summary>
    [Serializable]
    public class VisualPetInfo
    {
        public ManualPetData manualPetData;
        public SkeletonGraphic skeletonGraphic;
        public ParticleSystem fxSummon;
        public Text name;
        public Text level;
        public Text textSummonPrice;
        public GameObject buttonSummon;
        public GameObject buttonSelect;
        public GameObject buttonUpgrade;
    }
}

/// <summary>
/// Saved state of one pet: whether it is unlocked and its level. Level is 1-based, because
/// SetMainCharacterIndex reads ability entry level - 1.
/// </summary>
[Serializable]
public class PetData
{
    [SerializeField] private bool available;
    [SerializeField] private int level = 1;

    /// <summary>
    /// A PetData built here, such as GetPetData's fallback, starts locked at level 1.
    /// </summary>
    public PetData()
    {
        available = false;
        level = 1;
    }

    public bool Available
    {
        get
        {
            return available;
        }

        set
        {
            available = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }
}
