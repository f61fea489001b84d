// Tests of a run, typed as a player would: into the run from the menu, play, die and be saved, the result and its settlement, pause.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using DailyQuest;
using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTests
{
	Commands game;
	readonly List<GameState> states = new List<GameState>();
	readonly List<float> stateTimes = new List<float>();
	readonly List<EGameplayItem> items = new List<EGameplayItem>();
	int kills;
	int healthBefore;
	int hits;

	/// <summary>From the main menu's Play and the power-up screen's Start to the hero's landing (START).</summary>
	void StartRun(int seed, int gold = 0)
	{
		game = TestGame.Start();
		UnityEngine.Random.InitState(seed);
		BinaryDataManager.Instance.PlayerInGameAsset.Gold = gold;
		game.Execute("tap Canvas Main Menu/Button Play");
		game.Execute("wait 1");
		game.Execute("tap Canvas Power Up/Button Start");
		GameStateManager.gameStateChanged += state => { states.Add(state); stateTimes.Add(Time.time); };
		GameplayItem.gotItem += (item, value) => { items.Add(item); healthBefore = Player == null ? 0 : Player.GetComponent<PlayerHealth>().CurrentHealth; };
		EnemyController.enemyKilled += () => kills++;
		EnemyAttacker.hitPlayer += damage => hits++;
		game.Execute("swipe down");
		WaitFor(() => states.Contains(GameState.START), 10f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.DoesNotContain("Exception", TestGame.Output.ToString());
	}

	void WaitFor(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.1f)
			game.Execute("wait 0.1");
		Assert.True(done(), "not done in " + seconds + " s");
	}

	int Count(GameState state)
	{
		return states.FindAll(s => s == state).Count;
	}

	float TimeOf(GameState state, int nth)
	{
		for (int i = 0, n = 0; i < states.Count; i++)
		{
			if (states[i] == state && ++n == nth)
				return stateTimes[i];
		}
		return float.NaN;
	}

	/// <summary>
	/// The texts the `show` command prints under path, by the end of their object's path (its name,
	/// or "Parent/Name").
	/// </summary>
	Dictionary<string, string> Show(string path)
	{
		TestGame.Output.GetStringBuilder().Clear();
		game.Execute("show " + path);
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(TestGame.Output.ToString(), @"^(.*?): (.*?)\r?$", RegexOptions.Multiline))
		{
			string[] names = m.Groups[1].Value.Split('/');
			texts[names[names.Length - 1]] = m.Groups[2].Value;
			if (names.Length > 1)
				texts[names[names.Length - 2] + "/" + names[names.Length - 1]] = m.Groups[2].Value;
		}
		return texts;
	}

	static PlayerMovement Player
	{
		get { return (PlayerMovement)UnityEngine.Object.FindObjectOfType(typeof(PlayerMovement)); }
	}

	static IStickmanState State
	{
		get { return Player.GetComponent<StickmanController>().CurrentState; }
	}

	/// <summary>
	/// Plays as a player watching the screen would for a moment: Attack when a monster is just ahead
	/// at the hero's height, Jump (and jump again) when a coin or an item floats ahead.
	/// </summary>
	void PlayStep()
	{
		Vector3 p = Player.transform.position;
		StickmanController stickman = Player.GetComponent<StickmanController>();
		foreach (EnemyController enemy in UnityEngine.Object.FindObjectsOfType(typeof(EnemyController)))
		{
			Vector3 e = enemy.transform.position;
			if (e.x - p.x > 0.8f && e.x - p.x < 2.6f && Math.Abs(e.y - p.y) < 1f)
			{
				game.Execute("tap Canvas Controller/Button Attack");
				return;
			}
		}
		foreach (GameplayItem item in UnityEngine.Object.FindObjectsOfType(typeof(GameplayItem)))
		{
			Vector3 i = item.transform.position;
			bool canJump = (Player.isGrounded && stickman.CurrentState is StickmanRunState) || (stickman.CurrentState is StickmanFallState && !stickman.jumped2);
			if (i.x - p.x > 1f && i.x - p.x < 3.5f && i.y - p.y > 1.2f && i.y - p.y < 5f && canJump)
			{
				game.Execute("tap Canvas Controller/Button Jump");
				return;
			}
		}
		game.Execute("wait 0.05");
	}

	[Fact]
	public void Run_HeroLandsRunsJumpsAttacksPicksUpAndKills()
	{
		StartRun(3);
		PlayerMovement player = Player;
		Assert.True(player.isGrounded);
		Assert.IsType<StickmanRunState>(State);
		Assert.Equal(1, Count(GameState.START));

		// Distance and score count up on the HUD, and the marker moves along the road bar.
		PlayerScoreManager score = player.GetComponent<PlayerScoreManager>();
		int shown = int.Parse(Show("Canvas Non GR/Image Point Icon")["Text Point Archieved"]);
		int distance = score.DistanceRun;
		float marker = UnityEngine.Object.FindObjectOfType<MiniVirtualRoad>().rectTransform.anchoredPosition3D.x;
		game.Execute("wait 1");
		Assert.True(score.DistanceRun > distance);
		Assert.True(int.Parse(Show("Canvas Non GR/Image Point Icon")["Text Point Archieved"]) > shown);
		Assert.Equal(score.TotalScore.ToString(), Show("Canvas Non GR/Image Point Icon")["Text Point Archieved"]);
		Assert.True(UnityEngine.Object.FindObjectOfType<MiniVirtualRoad>().rectTransform.anchoredPosition3D.x > marker);

		// Jump, then jump again in the air; back on the ground later.
		float ground = player.transform.position.y;
		game.Execute("tap Canvas Controller/Button Jump");
		Assert.IsType<StickmanJump1State>(State);
		game.Execute("wait 0.2");
		Assert.True(player.transform.position.y > ground + 1f);
		game.Execute("tap Canvas Controller/Button Jump");
		Assert.IsType<StickmanJump2State>(State);
		WaitFor(() => State is StickmanRunState, 5f);

		// Attack: the swing plays and the hero runs on when it ends.
		Animator model = player.transform.Find("Model").GetComponent<Animator>();
		game.Execute("tap Canvas Controller/Button Attack");
		Assert.IsType<StickmanRunAttackState>(State);
		Assert.Contains(model.Triggers[model.Triggers.Count - 1], new string[] { "Atk1", "Atk2" });
		WaitFor(() => State is StickmanRunState, 1f);

		// Playing on: monsters come and are killed for their score; coins and items are picked up.
		int materials = Materials();
		PlayerHealth health = player.GetComponent<PlayerHealth>();
		int max = health.CurrentHealth;
		List<string> healed = new List<string>();
		// Heard after PlayerHealth, which subscribed when the hero came.
		GameplayItem.gotItem += (item, value) =>
		{
			if (item == EGameplayItem.PLUSHEALTH)
				healed.Add(Math.Min(healthBefore + 1, max) + "/" + health.CurrentHealth);
		};
		for (float t = 0f; t < 60f && !states.Contains(GameState.LOSE) && (kills == 0 || !items.Contains(EGameplayItem.GOLD) || !items.Exists(i => i != EGameplayItem.GOLD)); t += 0.05f)
			PlayStep();
		Assert.True(kills > 0, "no monster killed");
		Assert.Equal(kills, ComponentCacher.Instance.GameplayStatistics.EnemyKilledAGame);
		Assert.True(Private<int>(score, "killingPoint") >= 100 * kills);
		PlayerGoldManager gold = player.GetComponent<PlayerGoldManager>();
		Assert.True(gold.CollectedGold >= items.FindAll(i => i == EGameplayItem.GOLD).Count);
		Assert.True(items.Exists(i => i != EGameplayItem.GOLD), "no item picked up");
		Assert.Equal(items.FindAll(i => i == EGameplayItem.STAMINA).Count, gold.CollectedStamina);
		Assert.Equal(items.FindAll(i => i >= EGameplayItem.FIRETAIL && i <= EGameplayItem.HOTDOG).Count, Materials() - materials);
		foreach (string heal in healed)
			Assert.Equal(heal.Split('/')[0], heal.Split('/')[1]);
	}

	[Fact]
	public void DeathAndSaveMe_VideoRevivesThenDecliningGoesToTheResult()
	{
		StartRun(4);
		PlayerHealth health = Player.GetComponent<PlayerHealth>();
		int max = health.CurrentHealth;

		// A monster's hit (or a trap's) takes health; at zero LOSE is raised and the hero falls.
		WaitFor(() => hits > 0, 60f);
		Assert.Equal(max - 1, health.CurrentHealth);
		WaitFor(() => states.Contains(GameState.LOSE), 90f);
		Assert.Equal(0, health.CurrentHealth);
		Assert.IsType<StickmanDieState>(State);

		// Save Me counts down, with the revive's cost.
		WaitFor(() => GameObject.Find("Canvas Save Me") != null, 5f);
		Dictionary<string, string> saveMe = Show("Canvas Save Me");
		Assert.Equal("5", saveMe["Text Count Down"]);
		Assert.Equal("300", saveMe["Text Reborn Cost"]);
		game.Execute("wait 1.1");
		Assert.Equal("4", Show("Canvas Save Me")["Text Count Down"]);

		// Without the gold for it, paying is refused; a finished video revives the hero, and START
		// comes again 2 s later.
		game.Execute("tap Canvas Save Me/Button Gold");
		Assert.Equal(0, Count(GameState.REBORN));
		game.Execute("tap Canvas Save Me/Button Video");
		WaitFor(() => states.Contains(GameState.REBORN), 2f);
		Assert.Equal(max, health.CurrentHealth);
		WaitFor(() => Count(GameState.START) == 2, 5f);
		Assert.InRange(TimeOf(GameState.START, 2) - TimeOf(GameState.REBORN, 1), 2f, 2.1f);
		Assert.IsType<StickmanRunState>(State);
		Assert.Null(GameObject.Find("Canvas Save Me"));

		// The next death: declining goes to the result screen.
		WaitFor(() => Count(GameState.LOSE) == 2, 120f);
		WaitFor(() => GameObject.Find("Canvas Save Me") != null, 5f);
		Assert.Equal("600", Show("Canvas Save Me")["Text Reborn Cost"]);
		game.Execute("tap Canvas Save Me/Button No Thanks");
		WaitFor(() => GameObject.Find("Canvas Lose") != null, 2f);
		Assert.Null(GameObject.Find("Canvas Save Me"));
		Assert.Equal(1, Count(GameState.REBORN));
	}

	[Fact]
	public void ResultAndSettlement_PaidReviveThenTimeOutThenFinishCreditsAndSaves()
	{
		StartRun(5, 1000);
		int highScore = BinaryDataManager.Instance.GameStatistics.HighScore;
		int stamina = BinaryDataManager.Instance.PlayerInGameAsset.Stamina;
		int totalDistance = BinaryDataManager.Instance.GameStatistics.TotalDistanceRun;
		int totalKilled = BinaryDataManager.Instance.GameStatistics.TotalEnemyKilled;

		// Playing until some gold is collected, then running into the monsters until the first
		// death; Save Me is paid with gold.
		PlayerGoldManager gold = Player.GetComponent<PlayerGoldManager>();
		for (float t = 0f; t < 60f && gold.CollectedGold == 0 && !states.Contains(GameState.LOSE); t += 0.05f)
			PlayStep();
		Assert.True(gold.CollectedGold > 0, "no gold collected");
		WaitFor(() => states.Contains(GameState.LOSE), 90f);
		WaitFor(() => GameObject.Find("Canvas Save Me") != null, 5f);
		game.Execute("tap Canvas Save Me/Button Gold");
		Assert.Equal(700, BinaryDataManager.Instance.PlayerInGameAsset.Gold);
		WaitFor(() => Count(GameState.START) == 2, 5f);

		// The next death: the countdown runs out, and the result screen shows; the game-over
		// interstitial is offered as it shows.
		WaitFor(() => Count(GameState.LOSE) == 2, 90f);
		WaitFor(() => GameObject.Find("Canvas Save Me") != null, 5f);
		TestGame.Output.GetStringBuilder().Clear();
		WaitFor(() => GameObject.Find("Canvas Lose") != null, 7f);
		Assert.Null(GameObject.Find("Canvas Save Me"));
		game.Execute("wait 2.5");
		Assert.Contains("[AdMob] Show interstitial", TestGame.Output.ToString());

		PlayerScoreManager score = Player.GetComponent<PlayerScoreManager>();
		int total = score.TotalScore;
		int distance = score.DistanceRun;
		int collected = gold.CollectedGold;
		float scoreBonus = MainCharacterData.Instance.ScoreBonusFactor;
		float goldBonus = MainCharacterData.Instance.GoldBonusFactor;
		Dictionary<string, string> result = Show("Canvas Lose");
		Assert.Equal((total + (int)(total * scoreBonus)).ToString(), result["Text Total Point"]);
		Assert.Equal((total + (int)(total * scoreBonus)).ToString(), result["Text Total Score"]);
		Assert.Equal(total.ToString(), result["Text Base Score"]);
		Assert.Equal(distance.ToString(), result["Text Distance"]);
		Assert.StartsWith(collected + " ", result["Text Gold"]);
		Assert.Contains("+ " + (int)(collected * goldBonus), result["Text Gold"]);
		// One row per bonus source.
		for (int i = 0; i < MainCharacterData.Instance.listScoreSourceBonus.Count; i++)
		{
			ScoreSourceBonus source = MainCharacterData.Instance.listScoreSourceBonus[i];
			Assert.Equal(source.sourceName, result["Bonus " + i + "/Text Source"]);
			Assert.Equal(((int)(total * source.bonusFactor)).ToString(), result["Bonus " + i + "/Text Score Bonus"]);
		}
		// The high score is raised when beaten.
		Assert.True(total + (int)(total * scoreBonus) > highScore);
		Assert.Equal(total + (int)(total * scoreBonus), BinaryDataManager.Instance.GameStatistics.HighScore);
		Assert.NotNull(GameObject.Find("Canvas Lose/Icon High Score"));
		Assert.Equal(total + (int)(total * scoreBonus), BinaryDataManager.Instance.GameStatistics.TheLastScore);

		EDailyQuest quest = Private<EDailyQuest>(DailyQuestManager.Instance, "currentDailyQuest");
		int questProgress = DailyQuestManager.Instance.CurrentProgress;

		// Finishing returns to the menu with the run settled.
		game.Execute("tap Canvas Lose/Button Finish");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		int credited = 700 + (int)(collected * (1 + goldBonus));
		Assert.Equal(credited, BinaryDataManager.Instance.PlayerInGameAsset.Gold);
		Assert.Equal(stamina + items.FindAll(i => i == EGameplayItem.STAMINA).Count, BinaryDataManager.Instance.PlayerInGameAsset.Stamina);
		Assert.Equal(totalDistance + distance, BinaryDataManager.Instance.GameStatistics.TotalDistanceRun);
		Assert.Equal(distance, BinaryDataManager.Instance.GameStatistics.DistanceRunAGame);
		Assert.Equal(totalKilled + kills, BinaryDataManager.Instance.GameStatistics.TotalEnemyKilled);
		Assert.Equal(kills, BinaryDataManager.Instance.GameStatistics.EnemyKilledAGame);
		Assert.Contains(DailyQuestManager.Instance.CurrentProgress, ExpectedQuest(quest, questProgress, distance));
		Assert.Equal(credited.ToString(), Show("Canvas Asset")["textGold"]);
		// The main quests show the new progress: the one-run distance quest can be claimed.
		Assert.NotNull(GameObject.Find("Canvas Quest/Quest Slot 0/Button Claim"));

		// Saved: a new start finds it all.
		game.Execute("quit");
		game = TestGame.Start(false);
		Assert.Equal(credited, BinaryDataManager.Instance.PlayerInGameAsset.Gold);
		Assert.Equal(totalDistance + distance, BinaryDataManager.Instance.GameStatistics.TotalDistanceRun);
		Assert.Equal(total + (int)(total * scoreBonus), BinaryDataManager.Instance.GameStatistics.HighScore);
		Assert.Contains(DailyQuestManager.Instance.CurrentProgress, ExpectedQuest(quest, questProgress, distance));
	}

	[Fact]
	public void Pause_StopsTimeResumeGoesOnHomeReturnsToTheMenuSettled()
	{
		StartRun(6);
		game.Execute("wait 2");
		PlayerMovement player = Player;
		PlayerScoreManager score = player.GetComponent<PlayerScoreManager>();

		game.Execute("tap Canvas Controller/Button Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(score.DistanceRun + " m", Show("Canvas Pause")["Current Distance"]);
		float x = player.transform.position.x;
		game.Execute("wait 2");
		Assert.Equal(x, player.transform.position.x);

		game.Execute("tap Canvas Pause/Panel/Button Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("Canvas Pause"));
		game.Execute("wait 1");
		Assert.True(player.transform.position.x > x + 5f);

		int totalDistance = BinaryDataManager.Instance.GameStatistics.TotalDistanceRun;
		int distance = score.DistanceRun;
		// The one-run distance quest in play (the quests come in turn as they are claimed).
		while (Private<EDailyQuest>(DailyQuestManager.Instance, "currentDailyQuest") != EDailyQuest.RUNAGAME)
			DailyQuestManager.Instance.NextToDailyQuest();
		game.Execute("tap Canvas Controller/Button Pause");
		game.Execute("tap Canvas Pause/Panel/Button Home");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(UnityEngine.Object.FindObjectOfType<PlayerMovement>());
		Assert.NotNull(GameObject.Find("Canvas Main Menu/Button Play"));
		Assert.Equal(totalDistance + distance, BinaryDataManager.Instance.GameStatistics.TotalDistanceRun);
		Assert.Equal(distance, DailyQuestManager.Instance.CurrentProgress);
	}

	[Fact]
	public void SwordTraps_OnTheRoad_StandOnTheGroundOfTheirSection()
	{
		StartRun(3);
		// Each trap ahead on the road stands on one of the ground pieces (19 wide) laid so far:
		// none is put past the end of its section.
		int seen = 0;
		for (float t = 0f; t < 40f && !states.Contains(GameState.LOSE); t += 0.05f)
		{
			PlayStep();
			float x = Player.transform.position.x;
			foreach (Transform trap in GameplayPrefabs.SwordTrapStore.listCloneTransform)
			{
				if (!trap.gameObject.activeSelf || trap.localScale.y < 0f || trap.position.x < x)
					continue;
				seen++;
				Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Ground)), g => Math.Abs(((Ground)g).transform.position.x - trap.position.x) <= 9.5f);
			}
		}
		Assert.True(seen > 0, "no trap on the road");
	}

	static int Materials()
	{
		PlayerInGameAsset asset = BinaryDataManager.Instance.PlayerInGameAsset;
		return asset.HeadstoneMaterial + asset.DogBoneMaterial + asset.HotdogMaterial + asset.FireTailMaterial + asset.IceStoneMaterial;
	}

	/// <summary>
	/// The daily quest's progress once the run is settled, for the quest in play (its first quest is
	/// drawn at random): a run's distance, its kills, or nothing for the other quests.
	/// </summary>
	int[] ExpectedQuest(EDailyQuest quest, int progress, int distance)
	{
		switch (quest)
		{
			case EDailyQuest.RUNAGAME:
				return new int[] { Math.Max(progress, distance) };
			case EDailyQuest.KILLAGAME:
				return new int[] { Math.Max(progress, kills) };
			case EDailyQuest.KILLADAY:
				return new int[] { progress + kills };
			default:
				return new int[] { progress };
		}
	}

	static T Private<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
				return (T)f.GetValue(target);
		}
		throw new MissingFieldException(field);
	}
}
