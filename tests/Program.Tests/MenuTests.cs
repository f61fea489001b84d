// Tests of the menu screens' jobs, typed as a player would: heroes, pets, power-ups, quests and the notification reward.
using System;
using System.Threading;
using DailyQuest;
using UI;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// These read through BinaryDataManager.Instance on every use, so after Restart they reach the
	/// reloaded data and not the previous run's instance.
	/// </summary>
	static PlayerInGameAsset Asset { get { return BinaryDataManager.Instance.PlayerInGameAsset; } }
	static GameStatistics Stats { get { return BinaryDataManager.Instance.GameStatistics; } }

	static void Run(Commands game, params string[] lines)
	{
		foreach (string line in lines)
			game.Execute(line);
	}

	/// <summary>The texts the `show` command prints for the path.</summary>
	static string Show(Commands game, string path)
	{
		// Clearing the shared writer first means the result holds only this command's text. The
		// "no such object" checks elsewhere read whatever has built up since the last Show.
		TestGame.Output.GetStringBuilder().Clear();
		game.Execute("show " + path);
		return TestGame.Output.ToString();
	}

	/// <summary>A quit and a new start on the same saves.</summary>
	static Commands Restart(Commands game)
	{
		game.Execute("quit");
		game = TestGame.Start(false);
		game.Execute("wait 0.2");
		return game;
	}

	/// <summary>Frames until the daily quest manager has its time, from the web API or the machine clock.</summary>
	static void WaitForTime(Commands game)
	{
		// A year of 1970 marks a time not yet set. The loop gives up after 300 rounds, which is
		// about 3 s of sleep and 6 s of game time, and then the assert fails.
		for (int i = 0; i < 300 && DailyQuestManager.Instance.currentTime.Year == 1970; i++)
		{
			Thread.Sleep(10);
			game.Execute("wait 0.02");
		}
		Assert.NotEqual(1970, DailyQuestManager.Instance.currentTime.Year);
	}

	[Fact]
	public void HeroesShowUnlockForGoldSelectAndUpgradeSkills()
	{
		Commands game = TestGame.Start();
		// 2500 gold covers Ninja's price of 2000, shown below, and leaves 500. With 500 left, the
		// later unlock of hero 5 changes nothing.
		Asset.Gold = 2500;
		Run(game, "tap Canvas Main Menu/Button Hero", "wait 0.5", "tap Canvas Hero/Hero 1");
		string shown = Show(game, "Canvas Hero");
		Assert.Contains("heroName: Ninja", shown);
		Assert.Contains("textHealth: HP: <color=#08F700FF>5</color>", shown);
		Assert.Contains("textGoldBonus: Gold: <color=#08F700FF>+5%</color>", shown);
		Assert.Contains("Skill 0/skillName: Base Attack", shown);
		Assert.Contains("Skill 1/skillName: Wind Blade", shown);
		Assert.Contains("Button Unlock/Price: 2000", shown);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CanvasHero>().imageHeroBack.sprite);

		Run(game, "tap Canvas Hero/Button Unlock", "wait 0.2");
		Assert.Equal(500, Asset.Gold);
		Assert.True(BinaryDataManager.Instance.Character1Data.Available);
		// This counts hero 0 and the newly unlocked hero 1. The next assert shows that unlocking
		// also selects the hero.
		Assert.Equal(2, Stats.CharacterUnlocked);
		Assert.Equal(1, BinaryDataManager.Instance.SelectedPlayCharacter.HeroID);
		Assert.True(UnityEngine.Object.FindObjectOfType<CanvasQuest>().listVisualMainQuest[(int)EMainQuest.UNLOCKCHARACTER].buttonClaim.activeSelf);

		Run(game, "tap Canvas Hero/Hero 5", "tap Canvas Hero/Button Unlock", "wait 0.2");
		Assert.Equal(500, Asset.Gold);
		Assert.False(BinaryDataManager.Instance.Character5Data.Available);
		Assert.Equal(2, Stats.CharacterUnlocked);
		// A locked hero is not offered for play.
		Assert.Null(GameObject.Find("Canvas Hero/Button Select"));

		Run(game, "tap Canvas Hero/Hero 0", "tap Canvas Hero/Button Select");
		Assert.Equal(0, GameplayConstructor.Instance.HeroID);
		Assert.Equal(0, BinaryDataManager.Instance.SelectedPlayCharacter.HeroID);

		// 3100 − 100 = 3000 gold is spent by the upgrades that bring Wind Blade to 5/5.
		Asset.Gold = 3100;
		for (int i = 0; i < 5; i++)
			Run(game, "tap Canvas Hero/Skill 1/Button Upgrade", "wait 1.1");
		Assert.Equal(5, BinaryDataManager.Instance.Character0Data.LevelSkill[1]);
		Assert.Equal(100, Asset.Gold);
		// No Show runs after the loop, so this message was printed by one of the loop's taps that
		// found the button gone.
		Assert.Contains("no such object: Canvas Hero/Skill 1/Button Upgrade", TestGame.Output.ToString());
		Assert.Contains("Skill 1/levelSkill: Level: <color=#08F700FF>5/5</color>", Show(game, "Canvas Hero/Skill 1"));

		// The unlock, the skill level and the choice of hero 0 must all survive the quit.
		game = Restart(game);
		Assert.True(BinaryDataManager.Instance.Character1Data.Available);
		Assert.Equal(5, BinaryDataManager.Instance.Character0Data.LevelSkill[1]);
		Assert.Equal(0, GameplayConstructor.Instance.HeroID);
	}

	[Fact]
	public void PetsSummonSelectUpgradeAndExchangeStamina()
	{
		Commands game = TestGame.Start();
		// The three summons below take this from 6500 to 3500. The rest goes on pet 1.
		Asset.Gold = 3000 + 3500;
		// 4+5+6+7+8 = 30 stamina, and after the five exchanges it is 0. The repeat of exchange 1
		// therefore finds nothing left, and the array shows one more of each material, with
		// Headstone and DogBone going from 9 to 10.
		Asset.Stamina = 4 + 5 + 6 + 7 + 8;
		Asset.HeadstoneMaterial = 9;
		Asset.DogBoneMaterial = 9;
		Run(game, "tap Canvas Main Menu/Button Pet", "wait 0.5");
		for (int i = 1; i <= 5; i++)
			Run(game, "tap Canvas Pet/Button Exchange " + i);
		Run(game, "tap Canvas Pet/Button Exchange 1");
		Assert.Equal(0, Asset.Stamina);
		Assert.Equal(new int[] { 10, 10, 1, 1, 1 }, new int[] { Asset.HeadstoneMaterial, Asset.DogBoneMaterial, Asset.HotdogMaterial, Asset.FireTailMaterial, Asset.IceStoneMaterial });

		// Pets 0 and 2 take 3000 gold and all 10 DogBone between them. Pet 3 stays locked.
		Run(game, "tap Canvas Pet/Pet 0/Button Summon", "tap Canvas Pet/Pet 2/Button Summon", "tap Canvas Pet/Pet 3/Button Summon", "wait 0.6");
		Assert.Equal(3500, Asset.Gold);
		Assert.Equal(0, Asset.DogBoneMaterial);
		Assert.True(BinaryDataManager.Instance.Pet0Data.Available && BinaryDataManager.Instance.Pet2Data.Available);
		Assert.False(BinaryDataManager.Instance.Pet3Data.Available);
		Assert.Equal(2, Stats.PetUnlocked);

		// The detail screen does not let the locked pet 3 be summoned either.
		Run(game, "tap Canvas Pet/Pet 3/Button Detail", "wait 0.5", "tap Canvas Pet Detail/Button Summon");
		Assert.False(BinaryDataManager.Instance.Pet3Data.Available);
		// Summoning pet 1 spends all 10 Headstone and makes pet 1 the selected pet.
		Run(game, "tap Canvas Pet Detail/Button Back", "tap Canvas Pet/Pet 1/Button Detail", "wait 0.5", "tap Canvas Pet Detail/Button Summon", "wait 1.1");
		Assert.True(BinaryDataManager.Instance.Pet1Data.Available);
		Assert.Equal(0, Asset.HeadstoneMaterial);
		Assert.Equal(3, Stats.PetUnlocked);
		Assert.Equal(1, BinaryDataManager.Instance.SelectedPlayCharacter.PetID);

		for (int i = 0; i < 4; i++)
			Run(game, "tap Canvas Pet Detail/Button Upgrade", "wait 1.1");
		Assert.Equal(4, BinaryDataManager.Instance.Pet1Data.Level);
		Assert.Equal(0, Stats.PetMaxUpgraded);
		// The pet 1 summon and the five upgrades spend 3500 + 4000 = 7500 gold in all, ending at
		// 0. Only reaching level 5 counts in PetMaxUpgraded.
		Asset.Gold += 4000;
		Run(game, "tap Canvas Pet Detail/Button Upgrade", "wait 0.2");
		Assert.Equal(5, BinaryDataManager.Instance.Pet1Data.Level);
		Assert.Equal(0, Asset.Gold);
		Assert.Equal(1, Stats.PetMaxUpgraded);
		Assert.Contains("petLevel: 5/5", Show(game, "Canvas Pet Detail"));
		Assert.True(UnityEngine.Object.FindObjectOfType<CanvasQuest>().listVisualMainQuest[(int)EMainQuest.UPGRADEPETMAX].buttonClaim.activeSelf);

		// The choice of pet 0 must be saved and reloaded after the restart.
		Run(game, "tap Canvas Pet Detail/Button Back", "tap Canvas Pet/Pet 0/Button Select");
		Assert.Equal(0, GameplayConstructor.Instance.PetID);
		game = Restart(game);
		Assert.Equal(0, BinaryDataManager.Instance.SelectedPlayCharacter.PetID);
		Assert.Equal(5, BinaryDataManager.Instance.Pet1Data.Level);
	}

	[Fact]
	public void PowerUpsBoughtForStaminaAndRenamedByLanguage()
	{
		Commands game = TestGame.Start();
		// Of the four buys, the last one, Power Up 3, is refused. Only three power-ups are
		// recorded, and stamina ends at 2.
		Run(game, "tap Canvas Main Menu/Button Play", "wait 0.5", "tap Canvas Power Up/Power Up 1/Button Buy",
			"tap Canvas Power Up/Power Up 5/Button Buy", "tap Canvas Power Up/Power Up 4/Button Buy", "tap Canvas Power Up/Power Up 3/Button Buy");
		Assert.Equal(2, Asset.Stamina);
		Assert.Equal(new EPowerUp[] { EPowerUp.MAGNET, EPowerUp.PLUSHEALTH, EPowerUp.REDUCECOOLDOWN }, BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp);
		CanvasPowerUp powerUp = UnityEngine.Object.FindObjectOfType<CanvasPowerUp>();
		// Power Up n is listPowerUpSlot[n-1]. Slot 0, Magnet, shows as in use. Slot 2 is the
		// refused Power Up 3, so it still offers its Buy button.
		Assert.True(powerUp.listPowerUpSlot[0].imageUsing.activeSelf);
		Assert.False(powerUp.listPowerUpSlot[0].buttonBuy.activeSelf);
		Assert.True(powerUp.listPowerUpSlot[2].buttonBuy.activeSelf);

		Assert.Contains("Power Up 1/powerUpName: Magnet", Show(game, "Canvas Power Up"));
		// Turning the language toggle off switches the shown names to the other language.
		Run(game, "toggle Canvas Setting/Toggle Language off");
		Assert.Contains("Power Up 1/powerUpName: Nam châm", Show(game, "Canvas Power Up"));

		game = Restart(game);
		Assert.Equal(3, BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Count);
		// Slot 3 is Power Up 4, which was bought before the quit.
		Assert.True(UnityEngine.Object.FindObjectOfType<CanvasPowerUp>().listPowerUpSlot[3].imageUsing.activeSelf);
	}

	[Fact]
	public void MainQuestsShowProgressAndPayReachedTargets()
	{
		Commands game = TestGame.Start();
		// With 150 total kills the first total-kill target of 100 is reached. 10 kills in a game
		// shows 50%, so slot 2's target is 20.
		Stats.TotalEnemyKilled = 150;
		Stats.EnemyKilledAGame = 10;
		Run(game, "tap Canvas Main Menu/Button Quest", "wait 0.5");
		Assert.Contains("Quest Slot 2/Progress Bar/Progress Text: 50%", Show(game, "Canvas Quest/Quest Slot 2"));
		Assert.Contains("Quest Slot 3/questContent: Kill 100 enemies", Show(game, "Canvas Quest/Quest Slot 3"));

		// Only the reached quest pays, 200 gold. Slot 2 has no claim button, which leaves a "no
		// such object" message.
		Run(game, "tap Canvas Quest/Quest Slot 3/Button Claim", "tap Canvas Quest/Quest Slot 2/Button Claim");
		Assert.Equal(200, Asset.Gold);
		Assert.Contains("no such object: Canvas Quest/Quest Slot 2/Button Claim", TestGame.Output.ToString());
		string shown = Show(game, "Canvas Quest/Quest Slot 3");
		// After the claim the target moves on to 500, and 150 / 500 = 30%.
		Assert.Contains("questContent: Kill 500 enemies", shown);
		Assert.Contains("Progress Text: 30%", shown);

		game = Restart(game);
		// The claimed quest's advance to target index 1 persists, and the unclaimed one stays at
		// 0.
		Assert.Equal(1, BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[(int)EMainQuest.TOTALKILL].CurrentTargetIndex);
		Assert.Equal(0, BinaryDataManager.Instance.MainQuestData.listMainQuestStatus[(int)EMainQuest.KILLAGAME].CurrentTargetIndex);
	}

	[Fact]
	public void DailyQuestCountsClaimsAndRenewsOnANewDay()
	{
		Commands game = TestGame.Start();
		WaitForTime(game);
		// The day's list saved in the reverse of the manual order: USEPOWERUP first, then USESAVEME.
		DailyQuestManager.Instance.DailyQuestData.listDailyQuest.Sort((a, b) => b.eDailyQuest.CompareTo(a.eDailyQuest));
		// The restart saves and reloads the reordered list, so USEPOWERUP is shown first.
		game = Restart(game);
		Run(game, "tap Canvas Main Menu/Button Quest", "wait 0.5");
		string shown = Show(game, "Canvas Quest");
		Assert.Contains("dailyQuestContent: Use power-ups 2 times", shown);
		Assert.Contains("Daily Progress Bar/Progress Text: 0%", shown);
		Assert.Contains("goldDailyReward: 150", shown);
		// The two USEPOWERUP reports of 1 reach its target of 2. The KILLADAY report between them
		// does not change the current quest.
		DailyQuestManager.Instance.ReportData(EDailyQuest.USEPOWERUP, 1);
		DailyQuestManager.Instance.ReportData(EDailyQuest.KILLADAY, 50);
		DailyQuestManager.Instance.ReportData(EDailyQuest.USEPOWERUP, 1);

		game = Restart(game);
		Run(game, "tap Canvas Main Menu/Button Quest", "wait 0.5", "tap Canvas Quest/Button Claim Daily");
		// The claim pays the shown 150 gold and one stamina, and then moves on to quest 1,
		// USESAVEME.
		Assert.Equal(150, Asset.Gold);
		Assert.Equal(11, Asset.Stamina);
		Assert.Equal(1, DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID);
		shown = Show(game, "Canvas Quest");
		Assert.Contains("dailyQuestContent: Use Save Me 1 times", shown);
		Assert.Contains("goldDailyReward: 100", shown);

		DailyQuestData data = DailyQuestManager.Instance.DailyQuestData;
		// This jumps to the last quest with its progress already at its target, so one claim
		// finishes the list.
		data.CurrentDailyQuestID = data.listDailyQuest.Count - 1;
		data.CurrentProgress = data.listDailyQuest[data.CurrentDailyQuestID].dailyQuestTarget;
		game = Restart(game);
		// The first claim pays. After that the button is gone, so the second tap reports it
		// missing.
		Run(game, "tap Canvas Quest/Button Claim Daily", "tap Canvas Quest/Button Claim Daily");
		Assert.Contains("no such object: Canvas Quest/Button Claim Daily", TestGame.Output.ToString());
		Assert.Contains("dailyQuestContent: All daily quests done", Show(game, "Canvas Quest"));

		// A last login two days back makes the next start renew the list to 6 quests from index 0,
		// with LastLogin set to today.
		Stats.LastLogin = DateTime.Now.AddDays(-2);
		game = Restart(game);
		WaitForTime(game);
		Assert.Equal(0, DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID);
		Assert.Equal(6, DailyQuestManager.Instance.DailyQuestData.listDailyQuest.Count);
		Assert.Equal(DateTime.Now.Date, Stats.LastLogin.Date);

		// Renewed yesterday before 21:00 UTC: today's time is past that reset.
		DateTime now = new DateTime(2026, 12, 14, 12, 0, 0, DateTimeKind.Utc).ToLocalTime();
		DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID = 1;
		Stats.LastLogin = now.AddDays(-1);
		// The time here is noon UTC, and the last login is exactly one day earlier. That earlier
		// day's 21:00 UTC reset lies between the two, so quest 1 drops back to 0 and LastLogin
		// becomes now.
		DailyQuestManager.Instance.RefreshDailyQuest(now);
		Assert.Equal(0, DailyQuestManager.Instance.DailyQuestData.CurrentDailyQuestID);
		Assert.Equal(now, Stats.LastLogin);
	}

	[Fact]
	public void NotificationRewardShownAndPaidOnceOnClose()
	{
		Commands game = TestGame.Start();
		Run(game, "notify Gold 150");
		Assert.Contains("rewardValue: x150", Show(game, "Canvas Reward Notification"));
		Assert.NotNull(GameObject.Find("Canvas Reward Notification/rewardIcon").GetComponent<UnityEngine.UI.Image>().sprite);
		// Closing twice pays the 150 gold once. The stamina and Headstone rewards are each paid on
		// their own close.
		Run(game, "tap Canvas Reward Notification/Button Close", "tap Canvas Reward Notification/Button Close", "notify Stamina 3", "tap Canvas Reward Notification/Button Close", "notify Material Headstone 3", "tap Canvas Reward Notification/Button Close");
		// Stamina rises by 3, to 13.
		Assert.Equal(new int[] { 150, 13, 3 }, new int[] { Asset.Gold, Asset.Stamina, Asset.HeadstoneMaterial });

		BinaryDataManager.Instance.Pet1Data.Available = true;
		// With pet 1 already owned, the Headstone reward pays nothing and the count stays 3. The
		// Sale Off notice shows no reward value.
		Run(game, "notify Material Headstone 3", "tap Canvas Reward Notification/Button Close", "notify Sale Off 1");
		Assert.Equal(3, Asset.HeadstoneMaterial);
		Assert.DoesNotContain("rewardValue", Show(game, "Canvas Reward Notification"));
		// Gold paid through the notification must survive the quit.
		game = Restart(game);
		Assert.Equal(150, Asset.Gold);
	}
}
