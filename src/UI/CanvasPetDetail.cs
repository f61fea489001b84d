/*
 * Shows a detail panel for one of six pets, chosen by index. For the selected pet it loads a
 * config asset from Resources and reads saved progress (level, availability) through GetPetData.
 * It then fills in the name, the level, ability lines for the current and next level, the special
 * abilities, and either a summon cost or a gold upgrade price. SelectDetailPet has to run first:
 * it sets currentPetID, and its call to ShowDetailInfo sets manualPetData, and both TryUpgradePet
 * and SummonSelectedPet read these. Summoning spends the pet's material, marks the pet available,
 * updates statistics and quests, and refreshes the parent CanvasPet. The panel shows and hides
 * through the static menu event it subscribes to in CacheComponent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace UI
{
	public class CanvasPetDetail : MenuCanvas {
		
		/// <summary>
		/// Parent pet list; this panel writes level text into it, tells it about unlocks and
		/// main-pet selection, and asks it to refresh material values.
		/// </summary>
		public CanvasPet canvasPet;

		public CanvasQuest canvasQuest;

		/// <summary>
		/// Also acts as a busy flag: TryUpgradePet does nothing while this effect is playing, so
		/// rapid taps cannot buy several levels at once.
		/// </summary>
		public ParticleSystem effectUpgrade;

		/// <summary>
		/// Indexed by pet ID; a black tint marks a locked pet and a white tint an unlocked one.
		/// </summary>
		public List<SkeletonGraphic> listPetGraphic;

		[Space(10)]
		public Text petName;

		public Text petLevel;

		[Space(10)]
		public List<Text> listCurrentAbilitiesName = new List<Text>();

		[Space(10)]
		public List<Text> listNextAbilitiesName = new List<Text>();

		public Text price;

		public GameObject buttonSummon;

		public GameObject buttonUpgrade;

		/// <summary>
		/// Indexed by pet ID; index 0 is used whenever the panel shows a gold price, for an upgrade
		/// or for pet 0's summon.
		/// </summary>
		[SerializeField]
		private List<Sprite> listSpriteMaterial;

		[SerializeField]
		private Image materialIcon;
		
		[SerializeField]
		private CanvasAsset canvasAsset;
		
		public Text specialAbility;

		/// <summary>
		/// Set only by SelectDetailPet; picks the saved record, material, icon and price for every
		/// later action.
		/// </summary>
		private int currentPetID;

		/// <summary>
		/// Reloaded by every ShowDetailInfo call; null when the asset for the pet is missing.
		/// </summary>
		private ManualPetData manualPetData;

		public override void CacheComponent (CanvasController cc)
		{
			base.CacheComponent (cc);
			// The event is static and outlives this object, so UnsetStaticEventUI must remove this
			// handler.
			CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
		}
		
		public override void UnsetStaticEventUI ()
		{
			CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
		}
		
		/// <summary>
		/// The price at PetAbilityLevel[Level - 1] is the cost to go from Level to Level + 1; for
		/// example, a pet at level 2 pays the price stored at index 1.
		/// </summary>
		public void TryUpgradePet() {
			if (effectUpgrade.isPlaying) {
				return;
			}
			int moneyNeed = manualPetData.PetAbilityLevel [GetPetData (currentPetID).Level - 1].Price;
			if (!canvasPet.canvasAsset.CheckForGoldConsume (moneyNeed)) {
				SoundManager.Instance.MakeSFXUISound(SFXList.REFUSED);
				return;
			}
			canvasPet.canvasAsset.ModifyGoldAsset (-moneyNeed);
			SoundManager.Instance.MakeSFXUISound(SFXList.UPGRADE);
			GetPetData (currentPetID).Level += 1;
			// Equality counts the statistic and quest only once, on the step that reaches the
			// maximum.
			if (GetPetData (currentPetID).Level == manualPetData.MaxLevelPet) {
				BinaryDataManager.Instance.GameStatistics.PetMaxUpgraded++;
				StartCoroutine (canvasQuest.UpdateSpecificQuestStatus (EMainQuest.UPGRADEPETMAX));
			}
			// Redraws everything for the new level; at maximum level ShowUpgradePrice hides the
			// upgrade button and the price.
			ShowDetailInfo (currentPetID);
			effectUpgrade.Play ();
			AnalyticsManager.Instance.SendEvent ("Upgrade Pet", "On Click", "Pet " + currentPetID);
		}
		
		
		/// <summary>
		/// The ability and price texts are cleared first because ShowDetailInfo only activates the
		/// lines it fills, so lines left over from a pet with more abilities would otherwise stay
		/// visible.
		/// </summary>
		public void SelectDetailPet(int petID) {
			currentPetID = petID;
			DeactiveCurrentTextAbility ();
			DeactiveNextTextAbility ();
			DeactivePriceText ();
			ShowDetailInfo (petID);
			ShowPetGraphic (petID);
		}
		
		/// <summary>
		/// Charges manualPetData.SummonPrice in the material tied to currentPetID, or gold for pet
		/// 0; on a shortfall the price text flashes and nothing changes.
		/// </summary>
		public void SummonSelectedPet() {
			int consume = manualPetData.SummonPrice;
			if (!CheckForConsumeMaterial (consume)) {
				SoundManager.Instance.MakeSFXUISound(SFXList.REFUSED);
				return;
			}
			ModifyMaterialData (-consume);
			SoundManager.Instance.MakeSFXUISound(SFXList.SUMMON);
			// After summoning, the panel shows an upgrade price, so the icon switches back to the
			// gold sprite.
			ShowMaterialIcon (0);
			GetPetData (currentPetID).Available = true;
			BinaryDataManager.Instance.GameStatistics.PetUnlocked++;
			StartCoroutine (canvasQuest.UpdateSpecificQuestStatus (EMainQuest.UNLOCKPET));
			StartCoroutine (EffectSummon (currentPetID));
			buttonSummon.SetActive (false);
			buttonUpgrade.SetActive (true);
			ShowUpgradePrice (GetPetData (currentPetID).Level);
			canvasPet.PresentUnlockStatusFromDetail (currentPetID);
			canvasPet.SelectMainPet (currentPetID);
			AnalyticsManager.Instance.SendEvent ("Unlock Pet", "On Click", "Pet " + currentPetID);
		}
		
		private IEnumerator TextMaterialEffectCoroutine() {
			Color pink = new Color (1f, 0.3f, 0.3f, 1f);
			for (int i = 0; i < 3; i++) {
				price.color = pink;
				yield return new WaitForSeconds (0.08f);
				price.color = Color.white;
				yield return new WaitForSeconds (0.08f);
			}
		}
		
		
		/// <summary>
		/// Plays the shared effect, then after half a second lifts the black silhouette by tinting
		/// the graphic white.
		/// </summary>
		private IEnumerator EffectSummon(int petID) {
			effectUpgrade.Play ();
			yield return new WaitForSeconds (0.5f);
			listPetGraphic [petID].color = Color.white;
		}
		
		/// <summary>
		/// Activates only the graphic for petID and hides all the others.
		/// </summary>
		private void ShowPetGraphic(int petID) {
			for (int i = 0; i < listPetGraphic.Count; i++) {
				if (i == petID) {
					listPetGraphic [i].gameObject.SetActive (true);
					if (GetPetData (petID).Available) {
						listPetGraphic[i].color = Color.white;
					} else {
						listPetGraphic[i].color = Color.black;
					}
				} else {
					listPetGraphic [i].gameObject.SetActive (false);
				}
			}
		}
		
		/// <summary>
		/// Loads the asset at "Manual Pet Data/Pet " plus the ID, so pet 3 reads "Manual Pet
		/// Data/Pet 3"; if it is missing, the method returns and leaves the previous UI in place.
		/// </summary>
		private void ShowDetailInfo(int petID) {
			manualPetData = Resources.Load ("Manual Pet Data/Pet " + petID) as ManualPetData;
			if (manualPetData == null) {
				return;
			}
			petName.text = manualPetData.PetName;
			buttonSummon.SetActive (!GetPetData (petID).Available);
			buttonUpgrade.SetActive (GetPetData (petID).Available);
			int level = GetPetData(petID).Level;

			petLevel.text = GetPetData (petID).Level + "/" + manualPetData.MaxLevelPet;
			// Mirrors the "level/max" text into the parent list's entry for this pet.
			canvasPet.listVisualPetInfo [petID].level.text = petLevel.text;

			ShowSpecialAbility();
			ShowPetIndexAtCurrentLevel (level);
			// Passes level + 1 as a preview; past the maximum level, the next-level lines are
			// hidden.
			ShowPetIndexAtNextLevel (level + 1);
			// A locked pet shows its summon cost as owned/needed, for example "4/10"; pet 0 shows
			// only the number, because it is paid in gold.
			if (!GetPetData (petID).Available) {
				price.transform.parent.gameObject.SetActive (true);
				ShowMaterialIcon (petID);
				switch (petID) {
				case 0:
					price.text = manualPetData.SummonPrice.ToString();
					break;
				case 1:
					price.text = BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial + "/" + manualPetData.SummonPrice;
					break;
				case 2:
					price.text = BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial + "/" + manualPetData.SummonPrice;
					break;
				case 3:
					price.text = BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial + "/" + manualPetData.SummonPrice;
					break;
				case 4:
					price.text = BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial + "/" + manualPetData.SummonPrice;
					break;
				case 5:
					price.text = BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial + "/" + manualPetData.SummonPrice;
					break;
				default:
					break;
				}
			} else {
				ShowMaterialIcon(0);
				ShowUpgradePrice (level);
			}
			
		}
		
		/// <summary>
		/// Maps IDs 0–5 to the six saved records; any other ID gets a new PetData that is not
		/// stored, so changes to it are not kept.
		/// </summary>
		private PetData GetPetData(int petID) {
			switch (petID) {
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
				break;
			}
			return new PetData();
		}
		
		private void DeactiveCurrentTextAbility() {
			for (int i = 0; i < listCurrentAbilitiesName.Count; i++) {
				listCurrentAbilitiesName [i].gameObject.SetActive (false);
			}
		}
		
		private void DeactiveNextTextAbility() {
			for (int i = 0; i < listNextAbilitiesName.Count; i++) {
				listNextAbilitiesName[i].gameObject.SetActive(false);
			}
		}
		
		private void DeactivePriceText() {
			price.text = string.Empty;
		}
		
		/// <summary>
		/// Each entry is prefixed with a line break and "+ ", so the text starts with a line break;
		/// an empty list shows the localized "Empty word" instead.
		/// </summary>
		private void ShowSpecialAbility() {
			specialAbility.text = string.Empty;
			if (manualPetData.ListSpecialAbility.Count == 0) {
				specialAbility.text = SoundManager.Instance.GetString("Empty word");
				return;
			}
			for (int i = 0; i < manualPetData.ListSpecialAbility.Count; i++) {
				specialAbility.text = specialAbility.text + "\r\n+ " + VisualEPetAbilityUI (manualPetData.ListSpecialAbility[i].EPetAbility) + "" + "<color=#08F700FF>" + VisualPetAbilityValue (manualPetData.ListSpecialAbility[i].BonusValue) + "</color>";
			}
		}
		
		private void ShowPetIndexAtCurrentLevel(int currentLevel) {
			if (manualPetData == null) {
				return;
			}
			// Levels start at 1, so level 1 reads element 0 of PetAbilityLevel.
			for (int i = 0; i < manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility.Count; i++) {
				listCurrentAbilitiesName[i].text = VisualEPetAbilityUI (manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility[i].EPetAbility) + "<color=#08F700FF>" + VisualPetAbilityValue (manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility[i].BonusValue) + "</color>";
				listCurrentAbilitiesName[i].gameObject.SetActive(true);
			}
		}
		
		private void ShowPetIndexAtNextLevel(int nextLevel) {
			if (manualPetData == null) {
				return;
			}
			// With a maximum of 5, level 4 previews element 4; at level 5, nextLevel is 6, so the
			// else branch hides every next-level line.
			if (nextLevel <= manualPetData.MaxLevelPet) {
				for (int i = 0; i < manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility.Count; i++) {
					listNextAbilitiesName[i].text = VisualEPetAbilityUI (manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility[i].EPetAbility) + "<color=#08F700FF>" + VisualPetAbilityValue (manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility[i].BonusValue) + "</color>";
					listNextAbilitiesName[i].gameObject.SetActive(true);
				}
			} else {
				for (int i = 0; i < listNextAbilitiesName.Count; i++) {
					listNextAbilitiesName[i].gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// At maximum level, hides both the upgrade button and the price container; otherwise shows
		/// the price stored at index currentLevel - 1.
		/// </summary>
		private void ShowUpgradePrice(int currentLevel) {
			if (manualPetData == null) {
				return;
			}
			if (currentLevel == manualPetData.MaxLevelPet) {
				buttonUpgrade.SetActive (false);
				price.transform.parent.gameObject.SetActive (false);
				return;
			}
			price.transform.parent.gameObject.SetActive (true);
			price.text = manualPetData.PetAbilityLevel [currentLevel - 1].Price.ToString ();
		}
		
		/// <summary>
		/// isShowing stops the delayed ShowCanvas from being scheduled twice; any other canvas
		/// being requested hides this one.
		/// </summary>
		protected override void InvokeCanvasCallback(EMenuCanvas canvas) {
			if (canvas == thisCanvas) {
				if (!isShowing) {
					isShowing = true;
					Invoke ("ShowCanvas", 0.3f);
				}
			} else {
				if (isShowing) {
					HideCanvas();
					isShowing = false;
				}
			}
		}
		
		/// <summary>
		/// Returns a localized label followed by a green + or - sign; the attack and magnet labels
		/// have no sign, and unknown values give an empty string.
		/// </summary>
		private string VisualEPetAbilityUI(EPetAbility petAbility) {
			switch (petAbility) {
			case EPetAbility.BONUS_GOLD:
				return SoundManager.Instance.GetString("Gold word") + ":     <color=#08F700FF>+</color>";
			case EPetAbility.BONUS_SCORE:
				return SoundManager.Instance.GetString("Score word") + ":     <color=#08F700FF>+</color>";
			case EPetAbility.BONUS_HEALTH:
				return SoundManager.Instance.GetString("HP word") + " <color=#08F700FF>+</color>";
			case EPetAbility.REDUCECOOLDOWN:
				return SoundManager.Instance.GetString("Cooldown word") + " <color=#08F700FF>-</color>";
			case EPetAbility.INCREASEDURATION:
				return SoundManager.Instance.GetString("Duration word") + " <color=#08F700FF>+</color>";
			case EPetAbility.FIREATTACK:
				return SoundManager.Instance.GetString("Pet Fire Attack");
			case EPetAbility.ICEATTACK:
				return SoundManager.Instance.GetString("Pet Ice Attack");
			case EPetAbility.MAGNET:
				return SoundManager.Instance.GetString("Pet Magnet");
			default:
				break;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Whole numbers print as they are and fractions as percentages: 3 gives "3" and 0.5 gives
		/// "50%"; zero gives an empty string, so the line shows only its label.
		/// </summary>
		private string VisualPetAbilityValue(float abilityValue) {
			if (abilityValue == 0) {
				return string.Empty;
			}
			if (abilityValue % 1 == 0) {
				return abilityValue.ToString ();
			} else {
				return abilityValue * 100 + "%";
			}
		}
		
		/// <summary>
		/// SetNativeSize resizes the image to the new sprite's own pixel size.
		/// </summary>
		private void ShowMaterialIcon(int petID) {
			materialIcon.sprite = listSpriteMaterial [petID];
			materialIcon.SetNativeSize ();
		}
		
		/// <summary>
		/// Compares the cost with the balance of the material that belongs to currentPetID; an ID
		/// outside 0–5 falls through to the failure path, which flashes the price.
		/// </summary>
		private bool CheckForConsumeMaterial(int consume) {
			switch (currentPetID) {
			case 0:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.Gold) {
					return true;
				}
				break;
			case 1:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial) {
					return true;
				}
				break;
			case 2:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial) {
					return true;
				}
				break;
			case 3:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial) {
					return true;
				}
				break;
			case 4:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial) {
					return true;
				}
				break;
			case 5:
				if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial) {
					return true;
				}
				break;
			default:
				break;
			}
			StartCoroutine (DoMaterialPriceCoroutine());
			return false;
		}
		
		/// <summary>
		/// Blinks the price text red and white three times over about half a second.
		/// </summary>
		private IEnumerator DoMaterialPriceCoroutine() {
			Color pink = new Color (1f, 0.3f, 0.3f, 1f);
			for (int i = 0; i < 3; i++) {
				price.color = pink;
				yield return new WaitForSeconds (0.08f);
				price.color = Color.white;
				yield return new WaitForSeconds (0.08f);
			}
		}
		
		/// <summary>
		/// count is signed: negative spends, positive adds. Gold goes through canvasAsset, while
		/// other materials are written straight into the saved asset; both the price text and the
		/// parent list are refreshed afterwards.
		/// </summary>
		private void ModifyMaterialData(int count) {
			switch (currentPetID) {
			case 0:
				canvasAsset.ModifyGoldAsset (count);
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
			PresentMaterialAsset ();
			canvasPet.PresentMaterialValue ();
		}
		
		/// <summary>
		/// Uses the same formatting as the locked branch of ShowDetailInfo, so the owned count
		/// shown next to the price updates after spending.
		/// </summary>
		private void PresentMaterialAsset() {
			switch (currentPetID) {
			case 0:
				price.text = manualPetData.SummonPrice.ToString();
				break;
			case 1:
				price.text = BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial + "/" + manualPetData.SummonPrice;
				break;
			case 2:
				price.text = BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial + "/" + manualPetData.SummonPrice;
				break;
			case 3:
				price.text = BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial + "/" + manualPetData.SummonPrice;
				break;
			case 4:
				price.text = BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial + "/" + manualPetData.SummonPrice;
				break;
			case 5:
				price.text = BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial + "/" + manualPetData.SummonPrice;
				break;
			default:
				break;
			}
		}
	}
}
