/*
 * Exercises the shop, hero unlocks, video rewards, gift codes, the leaderboard, cloud save and
 * sharing through the same command driver, reading results from the player's assets and from the
 * output log, whose bracketed tags the asserts match. Some tests set static switches,
 * AndroidInAppPurchaseManager.SetPaidForTest and Advertisement.NextResult, which outlast the test,
 * so a test resets what later tests rely on. Web replies come in real time, so AwaitMessage turns
 * short sleeps into game frames. Reflection reaches private members to change the gift code
 * endpoint and to raise a saved-game conflict.
 */
using System;
using System.Reflection;
using System.Threading;
using UI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class StoreTests
{
	static void Run(Commands game, params string[] lines)
	{
		foreach (string line in lines)
			game.Execute(line);
	}

	static PlayerInGameAsset Asset
	{
		get { return BinaryDataManager.Instance.PlayerInGameAsset; }
	}

	/// <summary>
	/// The whole output log as text, so Contains checks also match lines written by earlier steps.
	/// </summary>
	static string Output
	{
		get { return TestGame.Output.ToString(); }
	}

	[Fact]
	public void PurchasesAreUnpaidUnlessTheTestPays()
	{
		const string hero = "com.pelvetro.stickmanrevenge.hero5";
		const string gold = "com.pelvetro.stickmanrevenge.coinpack2";
		const string stamina = "com.pelvetro.stickmanrevenge.staminapack1";
		Commands game = TestGame.Start();
		int coins = Asset.Gold;
		int energy = Asset.Stamina;
		// Hero 4's unlock and the PACKGOLD2 pack are both tried before any product is marked paid,
		// so each must be logged as not paid and grant nothing.
		Run(game, "wait 0.5", "tap Canvas Main Menu/Button Hero", "wait 0.5", "tap Canvas Hero/Hero 4", "tap Canvas Hero/Button Unlock",
			"tap Canvas Hero/Button Back", "wait 0.5", "tap Canvas Main Menu/Button Shop", "wait 0.5", "tap Canvas Shop/Button PACKGOLD2", "wait 0.2");
		Assert.Contains("[Billing] Purchase " + hero + ": not paid", Output);
		Assert.Contains("[Billing] Purchase " + gold + ": not paid", Output);
		Assert.False(BinaryDataManager.Instance.Character4Data.Available);
		Assert.Equal(coins, Asset.Gold);

		AndroidInAppPurchaseManager.SetPaidForTest(gold);
		AndroidInAppPurchaseManager.SetPaidForTest(stamina);
		Run(game, "tap Canvas Shop/Button PACKGOLD2", "tap Canvas Shop/Button PACKSTAMINA1", "wait 0.2");
		Assert.Contains("[Billing] Consume " + gold + ": consumed", Output);
		// One PACKGOLD2 adds 12000 gold and one PACKSTAMINA1 adds 20 stamina to the amounts read
		// at the start.
		Assert.Equal(coins + 12000, Asset.Gold);
		Assert.Equal(energy + 20, Asset.Stamina);

		AndroidInAppPurchaseManager.SetPaidForTest(hero);
		Run(game, "tap Canvas Shop/Button Back", "wait 0.5", "tap Canvas Main Menu/Button Hero", "wait 0.5", "tap Canvas Hero/Hero 4",
			"tap Canvas Hero/Button Unlock", "wait 0.2");
		CanvasHero screen = UnityEngine.Object.FindObjectOfType<CanvasHero>();
		Assert.True(BinaryDataManager.Instance.Character4Data.Available);
		// Index 4 of listVisualCharacterInfo belongs to the Hero 4 button tapped above; the unlock
		// hides its lock icon and the unlock button and selects hero 4.
		Assert.False(screen.listVisualCharacterInfo[4].iconLock.activeSelf);
		Assert.False(screen.buttonUnlock.activeSelf);
		Assert.Equal(4, BinaryDataManager.Instance.SelectedPlayCharacter.HeroID);
		// The account gives the hero back, so the tests after this one start without it.
		AndroidInAppPurchaseManager.Client.Consume(hero);
		Run(game, "wait 0.1");
	}

	[Fact]
	public void ShopButtonsAddWhatTheyPass()
	{
		Commands game = TestGame.Start();
		int gold = Asset.Gold;
		int stamina = Asset.Stamina;
		// The show command prints the asset canvas texts to the log, so the displayed gold can be
		// checked against the stored amount.
		Run(game, "tap Canvas Main Menu/Button Shop", "wait 0.5", "tap Canvas Shop/Button Gold", "tap Canvas Shop/Button Stamina", "show Canvas Asset");
		Assert.Equal(gold + 1000, Asset.Gold);
		Assert.Equal(stamina + 10, Asset.Stamina);
		Assert.Contains("Canvas Asset/textGold: " + (gold + 1000), Output);
	}

	[Fact]
	public void FinishedVideoPaysGoldAndHidesTheButton()
	{
		Commands game = TestGame.Start();
		Run(game, "wait 0.1");
		Assert.NotNull(GameObject.Find("Canvas Main Menu/Button Video Gold"));
		int gold = Asset.Gold;
		// The finally sets NextResult back to Finished even if a tap throws, so no later video
		// gets a failure result; the last tap below relies on that default.
		try
		{
			Advertisement.NextResult = ShowResult.Skipped;
			Run(game, "tap Canvas Main Menu/Button Video Gold", "wait 0.1");
			Advertisement.NextResult = ShowResult.Failed;
			Run(game, "tap Canvas Main Menu/Button Video Gold", "wait 0.1");
		}
		finally
		{
			Advertisement.NextResult = ShowResult.Finished;
		}
		// Neither a skipped nor a failed video pays, and at least one of them was reported with
		// the toast.
		Assert.Equal(gold, Asset.Gold);
		Assert.Contains("[Toast] Cannot Show Video!", Output);

		Run(game, "tap Canvas Main Menu/Button Video Gold", "wait 0.1");
		// A finished video pays exactly VideoGoldReward and removes the button.
		Assert.Equal(gold + GameplayConstructor.Instance.VideoGoldReward, Asset.Gold);
		Assert.Null(GameObject.Find("Canvas Main Menu/Button Video Gold"));
	}

	[Fact]
	public void GiftCodeRedeemsThroughTheWebApi()
	{
		Commands game = TestGame.Start();
		GiftCode gift = UnityEngine.Object.FindObjectOfType<GiftCode>();
		int gold = Asset.Gold;
		Run(game, "tap Canvas Main Menu/Button Gift Code", "type Gift Code/Panel/Input Code welcome5000", "tap Gift Code/Panel/Button Send");
		// The redeem answer comes outside the frame loop, so the message is awaited before gold is
		// checked.
		AwaitMessage(game, gift);
		Assert.Equal(gold + 5000, Asset.Gold);
		Assert.Equal("Gift code redeemed: $0.99", gift.messageText.text);

		Run(game, "tap Gift Code/Panel/Button Clear", "type Gift Code/Panel/Input Code NOSUCHCODE", "tap Gift Code/Panel/Button Send");
		AwaitMessage(game, gift);
		Assert.Equal("Invalid gift code.", gift.messageText.text);

		// This input is not redeemed: it goes out as an upper-cased push tag, and gold stays as
		// after the first code.
		Run(game, "type Gift Code/Panel/Input Code help me", "tap Gift Code/Panel/Button Send");
		Assert.Contains("[Push] tag sent: HELP ME", Output);
		Assert.Equal(gold + 5000, Asset.Gold);

		// No answer (nothing listens there): the failure is shown.
		typeof(GiftCode).GetField("urlAPI", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gift, "http://127.0.0.1:1/v1/giftcode");
		Run(game, "tap Gift Code/Panel/Button Clear", "type Gift Code/Panel/Input Code welcome5000", "tap Gift Code/Panel/Button Send");
		AwaitMessage(game, gift);
		// A failed request shows the same text as a rejected code, and the code redeemed before is
		// not paid again.
		Assert.Equal("Invalid gift code.", gift.messageText.text);
		Assert.Equal(gold + 5000, Asset.Gold);
	}

	/// <summary>
	/// The web API answers in real time, not in frames: frames run until the answer is shown.
	/// </summary>
	static void AwaitMessage(Commands game, GiftCode gift)
	{
		// Up to 500 rounds of a 10 ms sleep and 0.02 s of game time, about 5 s real and 10 s game
		// time. It stops once the message is non-empty, so it returns at once if the message was
		// already set, and on timeout it returns silently, leaving the failure to the caller's
		// assert.
		for (int i = 0; i < 500 && string.IsNullOrEmpty(gift.messageText.text); i++)
		{
			Thread.Sleep(10);
			game.Execute("wait 0.02");
		}
	}

	[Fact]
	public void LeaderboardSubmitsTheLastScoreAndReloads()
	{
		Commands game = TestGame.Start();
		Run(game, "wait 0.2");
		Assert.Contains("[GooglePlay] Connected as player", Output);
		// A run ends with its score saved and the menu loaded again (CanvasLose.FinishGame).
		BinaryDataManager.Instance.GameStatistics.TheLastScore = 987654;
		// Loading scene 1 again is what makes the leaderboard submit the stored last score.
		SceneManager.LoadScene(1);
		Run(game, "wait 0.2", "show Leaderboard");
		Assert.Contains("[GooglePlay] Score 987654 submitted", Output);
		Assert.Contains("Leaderboard/Top Player 1/playerName: player", Output);
		Assert.Contains("Leaderboard/Top Player 1/playerScore: 987654", Output);
		Assert.Contains("Leaderboard/Current Player/playerName: Me", Output);
		Assert.Contains("Leaderboard/playerRank: 1", Output);

		LeaderboardMannager board = UnityEngine.Object.FindObjectOfType<LeaderboardMannager>();
		foreach (string button in new string[] { "Button Daily", "Button Friends", "Button All Time" })
		{
			// The top entry is hidden before each tab tap, so finding it active again shows that
			// the tab refilled the list.
			board.topPlayer[0].gameObject.SetActive(false);
			Run(game, "tap Leaderboard/" + button, "wait 0.1");
			Assert.True(board.topPlayer[0].gameObject.activeSelf);
		}

		// Kept by Google Play: a new start, connecting first, submits the lower last score and loads the best.
		BinaryDataManager.Instance.GameStatistics.TheLastScore = 5;
		game.Execute("quit");
		game = TestGame.Start(false);
		Run(game, "wait 0.2", "show Leaderboard");
		Assert.Contains("[GooglePlay] Score 5 submitted", Output);
		Assert.Contains("Leaderboard/Top Player 1/playerScore: 987654", Output);
	}

	[Fact]
	public void CloudSaveRestoresProgressAndKeepsTheNewerSnapshot()
	{
		Commands game = TestGame.Start();
		BinaryDataManager data = BinaryDataManager.Instance;
		data.Character3Data.Available = true;
		data.Pet2Data.Available = true;
		// The status is read, changed and stored back in the list, which keeps the change even if
		// SMainQuestStatus is a value type.
		SMainQuestStatus quest = data.MainQuestData.listMainQuestStatus[1];
		quest.CurrentTargetIndex = 2;
		data.MainQuestData.listMainQuestStatus[1] = quest;
		Run(game, "tap Canvas Main Menu/Button Shop", "wait 0.5", "tap Canvas Shop/Button Gold", "tap Canvas Shop/Button Back", "wait 0.5",
			"tap Canvas Main Menu/Button Setting", "wait 0.5", "tap Canvas Setting/Button Cloud Save", "wait 0.1");
		int gold = Asset.Gold;
		Assert.Contains("[SavedGames] Snapshot saved: Test Save Game", Output);

		// Progress lost on this device, then the cloud save is loaded
		Asset.Gold = 0;
		data.Character3Data.Available = false;
		data.Pet2Data.Available = false;
		data.MainQuestData.listMainQuestStatus[1] = new SMainQuestStatus();
		CanvasMainMenu menu = UnityEngine.Object.FindObjectOfType<CanvasMainMenu>();
		Run(game, "tap Canvas Setting/Button Cloud Load", "wait 0.2");
		Assert.Equal(gold, Asset.Gold);
		Assert.True(data.Character3Data.Available);
		Assert.True(data.Pet2Data.Available);
		Assert.Equal(2, data.MainQuestData.listMainQuestStatus[1].CurrentTargetIndex);
		// Unity's overloaded == reports a destroyed object as null; with a new CanvasMainMenu
		// present, this shows the load rebuilt the menu.
		Assert.True(menu == null);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CanvasMainMenu>());

		// A conflict between this device's snapshot and the server's: the newer one is loaded
		GameDataRestore restore = UnityEngine.Object.FindObjectOfType<GameDataRestore>();
		Asset.Gold = 111;
		// Both snapshots are built from live data at gold 111 (timestamp 1) and 222 (timestamp 2);
		// gold is then set to 0, so the loaded one can be told apart.
		GP_Snapshot local = new GP_Snapshot(new GP_SnapshotMeta { Title = "Test Save Game", LastModifiedTimestamp = 1 }, restore.CreateDataToSend());
		Asset.Gold = 222;
		GP_Snapshot server = new GP_Snapshot(new GP_SnapshotMeta { Title = "Test Save Game", LastModifiedTimestamp = 2 }, restore.CreateDataToSend());
		Asset.Gold = 0;
		// The private static ActionConflict delegate is fetched and called directly, as if a
		// conflict had been reported; gold 222 means the snapshot with the larger timestamp won.
		FieldInfo conflict = typeof(GooglePlaySavedGamesManager).GetField("ActionConflict", BindingFlags.Static | BindingFlags.NonPublic);
		((Action<GP_SnapshotConflict>)conflict.GetValue(null))(new GP_SnapshotConflict(local, server));
		Run(game, "wait 0.2");
		Assert.Equal(222, Asset.Gold);
	}

	[Fact]
	public void ShareAsksForStorageThenSharesTheScreenshot()
	{
		Commands game = TestGame.Start();
		Run(game, "tap Canvas Main Menu/Button Share", "wait 0.1");
		// The storage permission must be granted first; the share line then has to carry a tag, a
		// link and the 1170x560 image size.
		Assert.Contains("[Permissions] WRITE_EXTERNAL_STORAGE granted", Output);
		Assert.Matches(@"\[Share\] #\S+ https://share\.example/game image 1170x560", Output);
	}
}
