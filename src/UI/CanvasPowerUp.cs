/*
 * Runs the pre-game screen where stamina buys power-ups and starts a run. Slot i corresponds to
 * EPowerUp value i + 1 and to manualPowerUpData.listPowerUp[i]. A purchase spends stamina and
 * records the power-up in the saved bought list. SetMainCharacterData later applies the bought
 * cooldown and health power-ups to the character and removes them from that list, so each purchase
 * is used once. StartTheGame spends one stamina, plays a tween and then fires startTheGame; slot
 * texts are localized again whenever the language changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;

namespace UI
{
	public class CanvasPowerUp : MenuCanvas {

		public CanvasAsset canvasAsset;
	
		/// <summary>
		/// Invoked only when the stamina icon's scale tween completes.
		/// </summary>
		public UnityEvent startTheGame;

		public List<PowerUpSlot> listPowerUpSlot = new List<PowerUpSlot>();

		public UnityEvent lockButton;

		public Image staminaImage;
	
		public SkeletonGraphic skeletonStartButton;

		private ManualPowerUpData manualPowerUpData;
		public List<GameObject> listCover = new List<GameObject>();

		/// <summary>
		/// The config is cached here, so later price lookups read this copy.
		/// </summary>
		private void Awake () {
			SoundManager.languageChanged += LanguageChangedCallback;
			manualPowerUpData = BinaryDataManager.Instance.ManualPowerUpData;
		}

		private void LanguageChangedCallback () {
			for (int i = 0; i < listPowerUpSlot.Count; i++) {
				// The localization key is built from the enum name of value i + 1, which matches
				// the slot order used everywhere else.
				listPowerUpSlot[i].powerUpName.text = SoundManager.Instance.GetString ("Power Up " + (EPowerUp)(i+1) + " Name");
				listPowerUpSlot[i].powerUpAbility.text = SoundManager.Instance.GetString ("Power Up "+ (EPowerUp)(i+1) + " Ability");
			}
		}

		/// <summary>
		/// Waits one fixed update before reading the bought list, then replays the start button's
		/// "Play" animation every 2–5 seconds for as long as the object is alive; ClearTracks stops
		/// the current animation so the new one starts at once.
		/// </summary>
		private IEnumerator Start () {
			yield return new WaitForFixedUpdate();
			ShowBoughtPowerUpStatus ();
			while (true) {
				yield return new WaitForSeconds(Random.Range(2f, 5f));
				skeletonStartButton.AnimationState.ClearTracks();
				skeletonStartButton.AnimationState.AddAnimation(0, "Play", false, 0f);
			}
		}

		public override void CacheComponent (CanvasController cc)
		{
			base.CacheComponent (cc);
			CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
		}

		public override void UnsetStaticEventUI ()
		{
			CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
			SoundManager.languageChanged -= LanguageChangedCallback;
		}

		/// <summary>
		/// powerUpNumber starts at 1: passing 2 reads the price at listPowerUp[1], updates slot 1
		/// and records EPowerUp value 2. The slot and the list only change if that power-up is not
		/// already recorded.
		/// </summary>
		public void GetPowerUp (int powerUpNumber) {
			int price = manualPowerUpData.listPowerUp [powerUpNumber - 1].price;
			if (!canvasAsset.CheckForConsumeStamina (price)) {
				SoundManager.Instance.MakeSFXUISound (SFXList.REFUSED);
				return;
			}
			canvasAsset.ModifyStaminaAsset (-price);
			SoundManager.Instance.MakeSFXUISound (SFXList.SUMMON);
			if (!BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Contains ((EPowerUp)powerUpNumber)) {
				BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Add ((EPowerUp)powerUpNumber);
				listPowerUpSlot [powerUpNumber - 1].cover.SetActive (true);
				listPowerUpSlot [powerUpNumber - 1].imageUsing.SetActive (true);
				listPowerUpSlot [powerUpNumber - 1].buttonBuy.SetActive (false);
				AnalyticsManager.Instance.SendEvent ("Get Power Up", "On Click", ((EPowerUp)powerUpNumber).ToString ());
			}
		}

		/// <summary>
		/// Each bought power-up adds its value to the character, is removed from the saved list and
		/// reports one daily-quest use, so calling this again applies nothing new.
		/// </summary>
		public void SetMainCharacterData () {
			if (BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Contains(EPowerUp.REDUCECOOLDOWN)) {
				MainCharacterData.Instance.ReduceCoolDownFactor += manualPowerUpData.GetPowerUpValue(EPowerUp.REDUCECOOLDOWN);
				BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Remove(EPowerUp.REDUCECOOLDOWN);
				DailyQuestManager.Instance.ReportData(EDailyQuest.USEPOWERUP, 1);
			}
			
			if (BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Contains(EPowerUp.PLUSHEALTH)) {
				MainCharacterData.Instance.Health += (int)manualPowerUpData.GetPowerUpValue(EPowerUp.PLUSHEALTH);
				BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Remove(EPowerUp.PLUSHEALTH);
				DailyQuestManager.Instance.ReportData(EDailyQuest.USEPOWERUP, 1);
			}
		}
		
		protected override void InvokeCanvasCallback (EMenuCanvas canvas) {
			if (thisCanvas == canvas) {
				if (!isShowing) {
					isShowing = true;
					Invoke ("ShowCanvas", delayShow);
				}
			} else {
				if (isShowing) {
					HideCanvas();
					isShowing = false;
				}
			}
		}

		/// <summary>
		/// Bought slots show the "using" image and the cover in place of the buy button.
		/// </summary>
		private void ShowBoughtPowerUpStatus () {
			for (int i = 0; i < listPowerUpSlot.Count; i++) {
				if (BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Contains((EPowerUp)(i+1))) {
					listPowerUpSlot[i].buttonBuy.SetActive(false);
					listPowerUpSlot[i].imageUsing.SetActive(true);
					listPowerUpSlot[i].cover.SetActive(true);
				} else {
					listPowerUpSlot[i].buttonBuy.SetActive(true);
					listPowerUpSlot[i].imageUsing.SetActive(false);
				}
				listPowerUpSlot[i].textPrice.text = manualPowerUpData.listPowerUp[i].price.ToString ();
				listPowerUpSlot[i].powerUpName.text = SoundManager.Instance.GetString("Power Up " + (EPowerUp)(i + 1) + " Name");
				listPowerUpSlot[i].powerUpAbility.text = SoundManager.Instance.GetString("Power Up " + (EPowerUp)(i + 1) + " Ability");
			}
		}

		/// <summary>
		/// Costs one stamina. The icon fade starts after 0.2 s and lasts 0.3 s, and the 0.6 s
		/// scale-up then fires startTheGame; lockButton runs first, before the animation.
		/// </summary>
		public void StartTheGame () {
			if (!canvasAsset.CheckForConsumeStamina (1)) {
				SoundManager.Instance.MakeSFXUISound (SFXList.REFUSED);
				return;
			}
			canvasAsset.ModifyStaminaAsset (-1);
			lockButton.Invoke ();
			staminaImage.DOFade (0, 0.3f).SetDelay (0.2f);
			staminaImage.rectTransform.DOScale (1.5f, 0.6f).OnComplete (delegate {
				startTheGame.Invoke();});
			SoundManager.Instance.DoFadeCurrentMenuMusic (0, 2f, 2.5f);
			SoundManager.Instance.MakeSFXUISound (SFXList.SUMMON);
		}

		[System.Serializable]
		public struct PowerUpSlot {
			public GameObject buttonBuy;
			public GameObject imageUsing;
			public GameObject cover;
			public Text textPrice;
			public Text powerUpName;
			public Text powerUpAbility;
		}
	}
}
