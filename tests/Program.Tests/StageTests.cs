// Tests of stage progression, typed as a player would: through the first boss, the swipe finish and the portal into stage 2; hard mode; trying a locked hero.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
	Commands game;
	readonly List<GameState> states = new List<GameState>();
	int revived;
	int bossBeforeReborn;
	int bossBlows;

	static GameStatistics Stats { get { return BinaryDataManager.Instance.GameStatistics; } }

	static BossHealth Boss { get { return UnityEngine.Object.FindObjectOfType<BossHealth>(); } }

	/// <summary>From the main menu's button through the power-ups (one more heart bought) into the run.</summary>
	void StartRun(string button, int seed)
	{
		UnityEngine.Random.InitState(seed);
		game.Execute("tap Canvas Main Menu/" + button);
		game.Execute("wait 1");
		game.Execute("tap Canvas Power Up/Power Up 5/Button Buy");
		game.Execute("tap Canvas Power Up/Button Start");
		// Heard before the boss, which comes later.
		GameStateManager.gameStateChanged += state =>
		{
			states.Add(state);
			if (state == GameState.REBORN && Boss != null)
				bossBeforeReborn = Boss.CurrentHealth;
		};
		EnemyAttacker.hitPlayer += damage =>
		{
			if (Boss != null && Boss.transform.Find("Body/Hit Box").gameObject.activeSelf)
				bossBlows++;
		};
		Play(() => states.Contains(GameState.START), 10f);
	}

	/// <summary>
	/// Plays until done as a player watching the screen would: Attack when a monster is just ahead
	/// or the boss stands within reach, Jump when a blade, javelin or bullet comes, a video to be
	/// saved after a fall; with fight false, only the video.
	/// </summary>
	void Play(Func<bool> done, float seconds, bool fight = true)
	{
		Vector3 bossWas = Vector3.zero;
		int bossClips = 0;
		for (float t = 0f; t < seconds && !done(); t += 0.05f)
		{
			if (states.FindAll(s => s == GameState.LOSE).Count > revived && GameObject.Find("Canvas Save Me/Button Video") != null)
			{
				revived++;
				game.Execute("tap Canvas Save Me/Button Video");
				continue;
			}
			PlayerMovement hero = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
			string touch = "wait 0.05";
			if (hero != null && fight)
			{
				Vector3 p = hero.transform.position;
				foreach (EnemyAttacker a in UnityEngine.Object.FindObjectsOfType(typeof(EnemyAttacker)))
				{
					Vector3 d = a.transform.position - p;
					if (a.GetComponent<EnemyController>() != null && d.x > 1.2f && d.x < 2.8f && (hero.isGrounded ? d.y > -0.5f && d.y < 1.2f : Math.Abs(d.y) < 0.6f))
						touch = "tap Canvas Controller/Button Attack";
					else if (a.GetComponent<EnemyController>() == null && a.GetComponentInParent<BossController>() == null && d.x > 1.6f && d.x < 2.6f && d.y > -0.5f && d.y < 1.6f && hero.isGrounded && touch.StartsWith("wait"))
						touch = "tap Canvas Controller/Button Jump";
				}
				// The boss: struck while it stands within reach, jumped over as it raises its arm.
				BossHealth boss = Boss;
				if (boss != null && boss.box2D.enabled)
				{
					Vector3 d = boss.box2D.transform.position - p;
					IList<string> clips = boss.GetComponent<Animator>().Triggers;
					if (clips.Count > bossClips && clips[clips.Count - 1] == "Atk1" && hero.isGrounded)
						touch = "tap Canvas Controller/Button Jump";
					else if (boss.transform.localPosition == bossWas && d.x > 0.5f && d.x < 3.2f && d.y > -1f && d.y < 2.5f)
						touch = "tap Canvas Controller/Button Attack";
					bossWas = boss.transform.localPosition;
					bossClips = clips.Count;
				}
			}
			game.Execute(touch);
		}
		Assert.True(done(), "not done in " + seconds + " s: " + string.Join(" ", states));
	}

	/// <summary>The texts the `show` command prints under path, by their object's name.</summary>
	Dictionary<string, string> Show(string path)
	{
		TestGame.Output.GetStringBuilder().Clear();
		game.Execute("show " + path);
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(TestGame.Output.ToString(), @"^(.*/)?(.*?): (.*?)\r?$", RegexOptions.Multiline))
			texts[m.Groups[2].Value] = m.Groups[3].Value;
		return texts;
	}

	/// <summary>
	/// The swipe finish after the last boss: the hero is put before it, and swipes along it hit it
	/// for a combo, shown as it grows; the number of hits.
	/// </summary>
	int SwipeFinish()
	{
		Play(() => states.Contains(GameState.FINISHBOSS), 200f);
		BossController boss = Boss.GetComponent<BossController>();
		Assert.False(GameObject.Find("Canvas Non GR/Boss " + boss.bossID + " Health Bar"));
		game.Execute("wait 1.2");
		Assert.Equal("0", Show("Canvas Non GR/Swipe Attack")["Swipe Text"]);
		int hitClips = HitClips(boss);
		for (int i = 0; i < 5; i++)
		{
			game.Execute(i % 2 == 0 ? "swipe up" : "swipe down");
			game.Execute("wait 0.3");
		}
		int hits = int.Parse(Show("Canvas Non GR/Swipe Attack")["Swipe Text"]);
		Assert.True(hits > 0);
		Assert.True(HitClips(boss) > hitClips);
		return hits;
	}

	static int HitClips(BossController boss)
	{
		return new List<string>(boss.anim.Triggers).FindAll(clip => clip == "Hit").Count;
	}

	/// <summary>Frames until the combo count goes as its bonus comes; the points credited in that frame.</summary>
	int ComboBonus()
	{
		PlayerScoreManager score = ComponentCacher.Instance.PlayerScoreManager;
		int before = score.KillingPoint;
		for (int i = 0; i < 300 && GameObject.Find("Canvas Non GR/Swipe Attack/Swipe Text"); i++)
		{
			before = score.KillingPoint;
			game.Execute("wait 0.02");
		}
		Assert.Null(GameObject.Find("Canvas Non GR/Swipe Attack/Swipe Text"));
		return score.KillingPoint - before;
	}

	[Fact]
	public void Run_ThroughTheBossTheFinishAndThePortal_ReachesStage2AndSavesIt()
	{
		game = TestGame.Start();
		StartRun("Button Play", 6);
		StageManager stage = ComponentCacher.Instance.StageManager;
		Assert.Same(Resources.Load("Game Data/Offical Stage Data/Normal/Stage 1"), stage.stageData);

		// The sub-stages go by ground; after the last, INVOKEBOSS, and the boss comes in and starts
		// the battle, its health on its bar.
		Play(() => states.Contains(GameState.INVOKEBOSS), 150f);
		Assert.Equal(5 + 7 + 9, stage.numberOfGroundPassed);
		Play(() => states.Contains(GameState.RESUME), 10f);
		BossHealth boss = Boss;
		Assert.Equal("Boss 1", boss.name);
		Assert.Equal("6/6", Show("Canvas Non GR/Boss 1 Health Bar")["Value Text"]);

		// The hero's blows take its health down.
		Play(() => boss.CurrentHealth <= 4, 60f);
		Assert.Equal(boss.CurrentHealth + "/6", Show("Canvas Non GR/Boss 1 Health Bar")["Value Text"]);

		// The hero, left to the boss's blows, falls; revived by a video, the boss gets one point
		// back, on its bar too.
		int revives = revived;
		Play(() => revived > revives && states.FindAll(s => s == GameState.REBORN).Count == revived, 120f, false);
		Assert.True(bossBlows > 0);
		Assert.Equal(bossBeforeReborn + 1, boss.CurrentHealth);
		Assert.Equal(boss.CurrentHealth + "/6", Show("Canvas Non GR/Boss 1 Health Bar")["Value Text"]);

		// Beaten: the swipe finish, then the boss blows up; counted, its combo paid.
		int hits = SwipeFinish();
		Play(() => states.Contains(GameState.BOSSEXPLOSE), 6f, false);
		Assert.Equal(1, Stats.BossKilled);
		Assert.Equal(hits * 1000, ComboBonus());
		Assert.Equal((hits * 1000).ToString(), Show("Canvas Non GR/Multi Kill Counter")["Text Bonus"]);

		// The road to the next stage: the entrance ahead, the exit gate 70 further, gold between.
		Transform entrance = GameObject.Find("Entrance").transform, exit = GameObject.Find("Exit Gate").transform;
		Assert.Equal(70f, exit.position.x - entrance.position.x, 3);
		Assert.Contains(GameplayPrefabs.GoldStore.listCloneTransform, g => g.gameObject.activeSelf && g.position.x > entrance.position.x && g.position.x < exit.position.x);

		// In through the entrance: the switching effect loads stage 2 and the best stage is kept,
		// the background changes; out through the exit gate, the run goes on at stage 2's speed.
		Play(() => states.Contains(GameState.COMEOUTPORTAL), 30f, false);
		Assert.True(states.IndexOf(GameState.COMEINPORTAL) < states.IndexOf(GameState.SWITCHSTAGE));
		Assert.Equal(2, stage.CurrentStageData);
		Assert.Same(Resources.Load("Game Data/Offical Stage Data/Normal/Stage 2"), stage.stageData);
		Assert.Equal(1, Stats.HighStage);
		Assert.Equal("Camera Back 2(Clone)", BackgroundManager.Instance.currentActiveBack.name);
		game.Execute("wait 1");
		Assert.Equal(7f * 1.1f, ComponentCacher.Instance.PlayerMovement.currentSpeed, 3);
		Assert.True(ComponentCacher.Instance.PlayerMovement.transform.position.x > exit.position.x);

		// Saved: a new start finds the best stage and the boss killed.
		game.Execute("quit");
		game = TestGame.Start(false);
		Assert.Equal(1, Stats.HighStage);
		Assert.Equal(1, Stats.BossKilled);
	}

	[Fact]
	public void HardMode_RefusedBelowStage3_ThenAHardRunPaysTheComboItShows()
	{
		game = TestGame.Start();
		Image hard = GameObject.Find("Canvas Main Menu/Button Hard Mode").GetComponent<Image>();
		Assert.Equal(Color.gray, hard.color);
		TestGame.Output.GetStringBuilder().Clear();
		game.Execute("tap Canvas Main Menu/Button Hard Mode");
		game.Execute("wait 1");
		Assert.Contains("[Toast] Reach stage 3 to unlock Hard Mode.", TestGame.Output.ToString());
		Assert.False(UnityEngine.Object.FindObjectOfType<UI.CanvasPowerUp>().isShowing);

		// With stage 3 reached, it is lit and opens a hard run on the hard stages, points doubled.
		Stats.HighStage = 3;
		game.Execute("quit");
		game = TestGame.Start(false);
		Assert.Equal(Color.white, GameObject.Find("Canvas Main Menu/Button Hard Mode").GetComponent<Image>().color);
		StartRun("Button Hard Mode", 1);
		Assert.Equal(GameMode.HARD, GameplayConstructor.Instance.GameMode);
		Assert.Same(Resources.Load("Game Data/Offical Stage Data/Hard/Stage 1"), ComponentCacher.Instance.StageManager.stageData);
		Assert.Equal(2, PlayerScoreManager.runtimeScoreBonusFactor);

		// The combo of the swipe finish is paid doubled, as shown.
		int hits = SwipeFinish();
		int paid = ComboBonus();
		Assert.Equal(hits * 2000, paid);
		Assert.Equal(paid.ToString(), Show("Canvas Non GR/Multi Kill Counter")["Text Bonus"]);
	}

	[Fact]
	public void TryingALockedHero_RunsTheTrialStageWithItsTopSkillsThenBackToTheMenu_NothingCounted()
	{
		game = TestGame.Start();
		int distance = Stats.TotalDistanceRun, killed = Stats.TotalEnemyKilled, highScore = Stats.HighScore;
		game.Execute("tap Canvas Main Menu/Button Hero");
		game.Execute("wait 0.5");
		game.Execute("tap Canvas Hero/Hero 3");
		Assert.False(BinaryDataManager.Instance.Character3Data.Available);
		UnityEngine.Random.InitState(1);
		game.Execute("tap Canvas Hero/Button Try");
		GameStateManager.gameStateChanged += state => states.Add(state);
		Play(() => states.Contains(GameState.START), 10f);
		Assert.Equal(GameMode.TRYCHARACTER, GameplayConstructor.Instance.GameMode);
		Assert.Equal("Stickman 3(Clone)", ComponentCacher.Instance.PlayerMovement.name);
		Assert.Same(Resources.Load("Game Data/Stage trial"), ComponentCacher.Instance.StageManager.stageData);
		for (int i = 1; i < 4; i++)
		{
			UI.SkillLevelData[] levels = Resources.Load<UI.ManualSkillData>("Manual Skill Data/Character 3/Skill " + i).SkillDataLevel;
			Assert.Equal(levels[levels.Length - 1].Cooldown, MainCharacterData.Instance.ListSkill[i].Cooldown);
			Assert.Equal(levels[levels.Length - 1].Duration, MainCharacterData.Instance.ListSkill[i].Duration);
		}

		// After the trial's sub-stages, no boss: the stage is cleared and the menu comes back, the
		// statistics untouched and the hero still locked.
		StageManager stage = ComponentCacher.Instance.StageManager;
		Play(() => states.Contains(GameState.CLEARSTAGE), 90f);
		Assert.Equal(4 + 5, stage.numberOfGroundPassed);
		Assert.True(ComponentCacher.Instance.PlayerScoreManager.DistanceRun > 0);
		Play(() => SceneManager.GetActiveScene().buildIndex == 1, 10f);
		Assert.DoesNotContain(GameState.INVOKEBOSS, states);
		Assert.Equal(distance, Stats.TotalDistanceRun);
		Assert.Equal(killed, Stats.TotalEnemyKilled);
		Assert.Equal(highScore, Stats.HighScore);
		Assert.False(BinaryDataManager.Instance.Character3Data.Available);
	}
}
