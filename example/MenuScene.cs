// Builder of build index 1, the main menu scene: the menu screens and the objects they use, wired as the scene file would.
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MenuScene
{
	/// <summary>
	/// The shared objects (asset, purchases, gift code, leaderboard, restore, share) are built
	/// first because later button lambdas and field assignments capture them. All eight screens
	/// exist before any is wired, so cross-links such as hero.canvasQuest = quest can be set.
	/// </summary>
	public static void Build()
	{
		CanvasAsset asset = Fill(Add<CanvasAsset>(Go("Canvas Asset")));
		InAppPurchaseManager iap = Add<InAppPurchaseManager>(Go("In App Purchase Manager"));
		GiftCode gift = GiftPanel(asset);
		LeaderboardMannager board = LeaderboardPanel();
		GameDataRestore restore = Add<GameDataRestore>(Go("Game Data Restore"));
		FBShare share = Add<FBShare>(Go("FB Share"));
		HeroMenuManager heroMenu = Add<HeroMenuManager>(Go("Hero Menu Manager"));
		// Six hero animators are made, one for each hero id 0 to 5 used by the hero screen loop
		// below.
		heroMenu.listHero = Many<Animator>(heroMenu.gameObject, "Hero", 6);

		CanvasMainMenu main = Screen<CanvasMainMenu>("Canvas Main Menu", EMenuCanvas.MAINMENU);
		CanvasHero hero = Screen<CanvasHero>("Canvas Hero", EMenuCanvas.HERO);
		CanvasPet pet = Screen<CanvasPet>("Canvas Pet", EMenuCanvas.PET);
		CanvasPetDetail petDetail = Screen<CanvasPetDetail>("Canvas Pet Detail", EMenuCanvas.PETDETAIL);
		CanvasPowerUp powerUp = Screen<CanvasPowerUp>("Canvas Power Up", EMenuCanvas.POWERUP);
		CanvasQuest quest = Screen<CanvasQuest>("Canvas Quest", EMenuCanvas.QUEST);
		CanvasSetting setting = Screen<CanvasSetting>("Canvas Setting", EMenuCanvas.SETTING);
		CanvasShop shop = Screen<CanvasShop>("Canvas Shop", EMenuCanvas.SHOP);
		UI.CanvasController controller = Add<UI.CanvasController>(Go("Canvas Controller"));
		// This list is the controller's set of screens. The Back-button loop at the end walks this
		// same list, so a screen left out here gets no Back button.
		controller.listCanvas = new List<MenuCanvas> { main, hero, pet, petDetail, powerUp, quest, setting, shop };

		// Main menu: the screen showing when the scene opens
		GameObject go = main.gameObject;
		// The main menu is the only screen whose isShowing is set to true.
		main.isShowing = true;
		Set(main, "canvasAsset", asset);
		// Both run buttons call PrepareForTheRun: Hard Mode passes true and Play passes false. The
		// hard mode button's Image is kept on the screen.
		main.imgHardMode = Btn(go, "Button Hard Mode", () => main.PrepareForTheRun(true)).GetComponent<Image>();
		Btn(go, "Button Play", () => main.PrepareForTheRun(false));
		GameObject video = Btn(go, "Button Video Gold", main.ShowAdsToGetGold);
		// The video gold button starts inactive, and its object is handed to the private field
		// videoGoldButton by name.
		video.SetActive(false);
		Set(main, "videoGoldButton", video);
		Btn(go, "Button More Game", main.ShowMoreGame);
		Btn(go, "Button Leaderboard", board.LoadScore);
		Btn(go, "Button Share", share.ShareFacebook);
		Btn(go, "Button Gift Code", gift.RequestOpenGiftCode);
		// Button names come from the screen's name, so "Canvas Hero" gives "Button Hero". The
		// foreach variable is fresh on each pass, so every lambda switches to its own screen's
		// EMenuCanvas value.
		foreach (MenuCanvas screen in new MenuCanvas[] { hero, pet, quest, setting, shop })
			Btn(go, screen.name.Replace("Canvas", "Button"), () => main.SwitchToCanvas((int)screen.thisCanvas));
		Fill(main);

		// Heroes
		go = hero.gameObject;
		hero.inappPurchaseManager = iap;
		hero.canvasAsset = asset;
		hero.canvasQuest = quest;
		for (int i = 0; i < 6; i++)
		{
			// The index is copied because the lambda would otherwise capture the loop variable
			// itself and see 6 once the loop ends. The copy gives each button its own id from 0 to
			// 5.
			int id = i;
			hero.listVisualCharacterInfo.Add(Fill(new VisualCharacterInfo(), Btn(go, "Hero " + i, () => hero.SelectCharacterToShow(id))));
			hero.listIconHero.Add(Go("Main Hero Icon " + i, go, false));
		}
		List<VisualSkillInfo> skills = new List<VisualSkillInfo>();
		for (int i = 0; i < 4; i++)
		{
			int id = i;
			GameObject slot = Btn(go, "Skill " + i, () => hero.ShowSkillInfoDetail(id));
			VisualSkillInfo skill = new VisualSkillInfo();
			skill.buttonUpgrade = Btn(slot, "Button Upgrade", () => hero.TryUpgradeSkill(id));
			skill.price = Label(skill.buttonUpgrade, "Price");
			skills.Add(Fill(skill, slot));
		}
		// The four skill slots go in by field name. Each slot's upgrade button and price label
		// hang under that slot.
		Set(hero, "listSkillInfo", skills);
		hero.buttonSelect = Btn(go, "Button Select", hero.SelectMainCharacter);
		hero.buttonUnlock = Btn(go, "Button Unlock", hero.UnlockCharacter);
		hero.textPrice = Label(hero.buttonUnlock, "Price");
		hero.iconGoldUnlock = Go("Icon Gold", hero.buttonUnlock);
		hero.buttonTry = Btn(go, "Button Try", hero.TryCharacter);
		hero.skillDetailPanel = Go("Skill Detail", go, false);
		// Each field name is also used as the name of its label, so skillName gets a label called
		// "skillName" under the detail panel.
		foreach (string field in new string[] { "skillName", "currentLevel", "nextLevel", "currentDuration", "nextDuration", "currentCooldown", "nextCooldown" })
			Set(hero, field, Label(hero.skillDetailPanel, field));
		Btn(hero.skillDetailPanel, "Button Close", () => hero.skillDetailPanel.SetActive(false));
		Fill(hero);

		// Pets
		go = pet.gameObject;
		pet.canvasAsset = asset;
		pet.canvasQuest = quest;
		for (int i = 0; i < 6; i++)
		{
			int id = i;
			GameObject slot = Go("Pet " + i, go);
			VisualPetInfo info = new VisualPetInfo();
			info.buttonSummon = Btn(slot, "Button Summon", () => pet.SummonAPet(id));
			info.textSummonPrice = Label(info.buttonSummon, "Price");
			info.buttonSelect = Btn(slot, "Button Select", () => pet.SelectMainPet(id));
			// Both the Upgrade and Detail buttons of a pet slot open the detail screen for that
			// pet through OpenPetDetail.
			info.buttonUpgrade = Btn(slot, "Button Upgrade", () => OpenPetDetail(pet, petDetail, id));
			Btn(slot, "Button Detail", () => OpenPetDetail(pet, petDetail, id));
			pet.listVisualPetInfo.Add(Fill(info, slot));
			// Exchange buttons are made only for pets 1 to 5, which gives five buttons in all; pet
			// 0 has none.
			if (i > 0)
				Btn(go, "Button Exchange " + i, () => pet.ExchangeMaterial(id));
		}
		Fill(pet);

		go = petDetail.gameObject;
		petDetail.canvasPet = pet;
		petDetail.canvasQuest = quest;
		Set(petDetail, "canvasAsset", asset);
		petDetail.listPetGraphic = Many<Spine.Unity.SkeletonGraphic>(go, "Pet Graphic", 6);
		petDetail.listCurrentAbilitiesName = Many<Text>(go, "Current Ability", 4);
		petDetail.listNextAbilitiesName = Many<Text>(go, "Next Ability", 4);
		GameObject pricePanel = Go("Price", go);
		petDetail.price = Label(pricePanel, "Price Text");
		Set(petDetail, "materialIcon", Add<Image>(Go("Material Icon", pricePanel)));
		// This list holds six material sprites in a fixed order, from Gold through Ice Stone.
		Set(petDetail, "listSpriteMaterial", new List<Sprite> { Icon("Gold"), Icon("Headstone"), Icon("Dog Bone"), Icon("Hot Dog"), Icon("Fire Tail"), Icon("Ice Stone") });
		petDetail.buttonSummon = Btn(go, "Button Summon", petDetail.SummonSelectedPet);
		petDetail.buttonUpgrade = Btn(go, "Button Upgrade", petDetail.TryUpgradePet);
		Fill(petDetail);

		// Power-ups: starting the run sets up the hero, the pet and the bought power-ups, then loads the gameplay scene
		go = powerUp.gameObject;
		powerUp.canvasAsset = asset;
		for (int i = 0; i < 5; i++)
		{
			// Power-up numbers run from 1 to 5, so GetPowerUp receives 1 to 5, unlike the 0-based
			// ids of the other screens.
			int number = i + 1;
			GameObject slot = Go("Power Up " + number, go);
			CanvasPowerUp.PowerUpSlot power = new CanvasPowerUp.PowerUpSlot();
			power.buttonBuy = Btn(slot, "Button Buy", () => powerUp.GetPowerUp(number));
			powerUp.listPowerUpSlot.Add(Fill(power, slot));
		}
		Btn(go, "Button Start", powerUp.StartTheGame);
		// Five listeners are added to startTheGame in this order. The hero and pet indices and the
		// power-up data come before hero.StartGame, and the scene load is added last.
		Listen(powerUp.startTheGame, hero.SetMainCharacterIndex);
		Listen(powerUp.startTheGame, pet.SetMainCharacterIndex);
		Listen(powerUp.startTheGame, powerUp.SetMainCharacterData);
		Listen(powerUp.startTheGame, hero.StartGame);
		// The gameplay scene load runs as a coroutine started on the canvas controller.
		Listen(powerUp.startTheGame, () => controller.StartCoroutine(controller.DoLoadSceneGameplayCoroutine()));
		Fill(powerUp);

		// Quests
		go = quest.gameObject;
		quest.canvasAsset = asset;
		quest.listVisualMainQuest = new List<VisualMainQuest>();
		// Eight quest slots are made, with claim ids 0 to 7.
		for (int i = 0; i < 8; i++)
		{
			int id = i;
			GameObject slot = Go("Quest Slot " + i, go);
			VisualMainQuest visual = new VisualMainQuest();
			visual.buttonClaim = Btn(slot, "Button Claim", () => quest.ClaimQuestReward(id));
			visual.progressBar = Go("Progress Bar", slot);
			visual.textProgress = Label(visual.progressBar, "Progress Text");
			visual.imageProgress = Add<Image>(Go("Progress Image", visual.progressBar));
			quest.listVisualMainQuest.Add(Fill(visual, slot));
		}
		quest.claimDailyQuestRewardButton = Btn(go, "Button Claim Daily", quest.ClaimDailyQuestReward);
		// The daily claim button starts inactive.
		quest.claimDailyQuestRewardButton.SetActive(false);
		quest.dailyQuestProgressBar = Go("Daily Progress Bar", go);
		quest.dailyQuestProgressText = Label(quest.dailyQuestProgressBar, "Progress Text");
		quest.dailyQuestProgressImage = Add<Image>(Go("Progress Image", quest.dailyQuestProgressBar));
		Fill(quest);

		// Settings: each toggle hands its state to SoundManager through the screen
		go = setting.gameObject;
		// Each toggle starts on, and every change, on or off, calls the screen's handler with no
		// argument.
		setting.toggleMusic = Switch(go, "Toggle Music", setting.ToggleMusic);
		setting.toggleSound = Switch(go, "Toggle Sound", setting.ToggleSound);
		setting.toggleVibrate = Switch(go, "Toggle Vibrate", setting.ToggleVibrate);
		setting.toggleLanguage = Switch(go, "Toggle Language", setting.ToggleLanguage);
		Btn(go, "Button Rate", setting.OpenStoreLink);
		Btn(go, "Button Cloud Save", restore.SaveGameDataOnCloud);
		Btn(go, "Button Cloud Load", restore.LoadGame);
		Fill(setting);

		// Shop
		go = shop.gameObject;
		shop.canvasAsset = asset;
		// The loop variable is fresh on each pass, so each of the 15 buttons passes its own
		// product id string to PurchaseItem.
		foreach (string pack in new string[] { "PACKGOLD1", "PACKGOLD2", "PACKGOLD3", "PACKGOLD4", "PACKGOLD5", "PACKGOLD6", "PACKGOLD7", "PACKSTAMINA1", "PACKSTAMINA2", "PACKSTAMINA3", "SALEPACK1", "SALEPACK2", "SALEPACK3", "SALEPACK4", "SALEPACK5" })
			Btn(go, "Button " + pack, () => iap.PurchaseItem(pack));
		// Fixed amounts: each press asks for 1000 gold or 10 stamina.
		Btn(go, "Button Gold", () => shop.GetMoreGold(1000));
		Btn(go, "Button Stamina", () => shop.GetMoreStamina(10));

		foreach (MenuCanvas screen in controller.listCanvas)
		{
			// Every screen but the main menu gets a Back button. Pet Detail returns to Pet, and
			// all others return to the main menu.
			if (screen != main)
				Btn(screen.gameObject, "Button Back", () => screen.SwitchToCanvas(screen == petDetail ? (int)EMenuCanvas.PET : (int)EMenuCanvas.MAINMENU));
		}

		// The reward notification is not in listCanvas, so it gets no Back button from the loop
		// and is closed only through ClosePanel.
		go = Go("Canvas Reward Notification");
		Add<Animator>(go);
		CanvasRewardNotification reward = Add<CanvasRewardNotification>(go);
		Set(reward, "canvasGroup", Add<CanvasGroup>(go));
		Set(reward, "canvasAsset", asset);
		Set(reward, "canvasPet", pet);
		Btn(go, "Button Close", reward.ClosePanel);
		Fill(reward);

		ImageLanguageSetter language = Fill(Add<ImageLanguageSetter>(Go("Image Language")));
		// The language setter is given one title sprite per language.
		language.engSprite = Icon("Title ENG");
		language.vieSprite = Icon("Title VIE");
	}

	/// <summary>
	/// Each screen gets an Animator beside its MenuCanvas and records its EMenuCanvas value in
	/// thisCanvas. The menu buttons and the Back buttons read that value to switch screens.
	/// </summary>
	static T Screen<T>(string name, EMenuCanvas canvas) where T : MenuCanvas
	{
		GameObject go = Go(name, null, false);
		Add<Animator>(go);
		T screen = Add<T>(go);
		screen.thisCanvas = canvas;
		return screen;
	}

	static void OpenPetDetail(CanvasPet pet, CanvasPetDetail petDetail, int id)
	{
		// The detail screen is told which pet to show before the switch to it.
		petDetail.SelectDetailPet(id);
		pet.SwitchToCanvas((int)EMenuCanvas.PETDETAIL);
	}

	static Toggle Switch(GameObject parent, string name, UnityEngine.Events.UnityAction changed)
	{
		Toggle toggle = Add<Toggle>(Go(name, parent));
		toggle.isOn = true;
		// The listener drops the toggle's bool, so the handler must read the toggle's state
		// itself.
		toggle.onValueChanged.AddListener(on => changed());
		return toggle;
	}

	/// <summary>
	/// The gift code panel; a paid code's gold reaches the shown gold through the finished event.
	/// </summary>
	static GiftCode GiftPanel(CanvasAsset asset)
	{
		GameObject go = Go("Gift Code");
		GiftCode gift = Add<GiftCode>(go);
		// The gift code endpoint is built from Game.WebApiPort in the same way as the time server
		// URL, with the path /v1/giftcode.
		Set(gift, "urlAPI", "http://127.0.0.1:" + Game.WebApiPort + "/v1/giftcode");
		GameObject panel = Go("Panel", go, false);
		Set(gift, "panelGiftCode", panel);
		gift.inputField = Add<InputField>(Go("Input Code", panel));
		gift.messageText = Label(panel, "Message");
		Btn(panel, "Button Send", gift.SendRequest);
		Btn(panel, "Button Clear", gift.ClearText);
		// Closing only sets the panel object inactive.
		Btn(panel, "Button Close", () => panel.SetActive(false));
		Listen(gift.requestFinishedEvent, () => asset.ModifyGoldAsset(0));
		return gift;
	}

	static LeaderboardMannager LeaderboardPanel()
	{
		GameObject go = Go("Leaderboard");
		LeaderboardMannager board = Add<LeaderboardMannager>(go);
		// The array holds exactly five entries. The indices run from 0 to 4 while the names run
		// from "Top Player 1" to "Top Player 5".
		board.topPlayer = new CustomePlayer[5];
		for (int i = 0; i < 5; i++)
			board.topPlayer[i] = Fill(Add<CustomePlayer>(Go("Top Player " + (i + 1), go, false)));
		board.currentPlayer = Fill(Add<CustomePlayer>(Go("Current Player", go, false)));
		// Fill is called on the board after the player entries are built, and before its buttons
		// are added.
		Fill(board);
		Btn(go, "Button Daily", board.LoadScoreDaily);
		Btn(go, "Button All Time", board.LoadScoreAllTime);
		Btn(go, "Button Friends", board.LoadScoreFriends);
		Btn(go, "Button Google Play", board.ShowDefaultLeaderBoardsUI);
		return board;
	}
}
