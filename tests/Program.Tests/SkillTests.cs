// Tests of the run's hero skills, power-ups, pets and swipes, typed as a player would: the hero and pet owned and chosen in the menu, the run started, the buttons tapped.
using System;
using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests
{
	// Bought in the menu for two more hearts: the tests let the monsters come while the skills work.
	const string MoreHealth = "tap Canvas Power Up/Power Up 5/Button Buy";
	Commands game;
	int kills, killsBefore, goldWorth;
	readonly List<GameState> states = new List<GameState>();
	readonly List<EGameplayItem> items = new List<EGameplayItem>();

	/// <summary>
	/// Owns the hero (and summons the pet) in the saved data and the menu, selects them, types the
	/// other menu lines (power-ups, settings, upgrades), starts the run and waits for the landing.
	/// </summary>
	void StartRun(int hero, int pet, params string[] menu)
	{
		StartRun(hero, pet, 7, menu);
	}

	void StartRun(int hero, int pet, int seed, params string[] menu)
	{
		game = TestGame.Start();
		kills = goldWorth = 0;
		// A static of the game's that a new start clears.
		PlayerGoldManager.isUsingAbility = false;
		states.Clear();
		items.Clear();
		BinaryDataManager data = BinaryDataManager.Instance;
		((CharacterData)typeof(BinaryDataManager).GetProperty("Character" + hero + "Data").GetValue(data)).Available = true;
		PlayerInGameAsset asset = data.PlayerInGameAsset;
		asset.Stamina = 20;
		asset.Gold = asset.HeadstoneMaterial = asset.DogBoneMaterial = asset.HotdogMaterial = asset.FireTailMaterial = asset.IceStoneMaterial = 5000;
		Run("tap Canvas Main Menu/Button Hero", "wait 0.5", "tap Canvas Hero/Hero " + hero, "tap Canvas Hero/Button Select");
		if (pet >= 0)
			Run("tap Canvas Main Menu/Button Pet", "wait 0.5", "tap Canvas Pet/Pet " + pet + "/Button Summon", "wait 0.6", "tap Canvas Pet/Pet " + pet + "/Button Select");
		Run(menu);
		Run("tap Canvas Main Menu/Button Play", "wait 0.5");
		UnityEngine.Random.InitState(seed);
		Run("tap Canvas Power Up/Button Start");
		GameStateManager.gameStateChanged += s => states.Add(s);
		EnemyController.enemyKilled += () => kills++;
		GameplayItem.gotItem += (item, value) =>
		{
			items.Add(item);
			if (item == EGameplayItem.GOLD || item == EGameplayItem.PACKGOLD)
				goldWorth += (int)value;
		};
		WaitFor(() => states.Contains(GameState.START), 10f);
	}

	void Run(params string[] lines)
	{
		foreach (string line in lines)
			game.Execute(line);
	}

	/// <summary>Plays on until done; with attack, swings at the monsters coming at the hero.</summary>
	void WaitFor(Func<bool> done, float seconds, bool attack = false)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.05f)
			game.Execute(attack && Ahead(0.8f, 2.5f) ? "tap Canvas Controller/Button Attack" : "wait 0.05");
		Assert.True(done(), string.Format("not done in {0} s; {1} at {2} with {3} health", seconds, string.Join(",", states), Player.transform.position, Player.GetComponent<PlayerHealth>().CurrentHealth));
	}

	static PlayerMovement Player
	{
		get { return UnityEngine.Object.FindObjectOfType<PlayerMovement>(); }
	}

	static PlayerInput Input
	{
		get { return Player.GetComponent<PlayerInput>(); }
	}

	static IStickmanState State
	{
		get { return Player.GetComponent<StickmanController>().CurrentState; }
	}

	static T Find<T>(string path)
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	static string Cooldown(int skill)
	{
		return Find<Text>("Canvas Controller/Button Skill " + skill + "/Text Cooldown").text ?? string.Empty;
	}

	static bool Locked(int skill)
	{
		return Find<Image>("Canvas Controller/Button Skill " + skill + "/Image Lock").enabled;
	}

	static string Stack(int skill)
	{
		return Find<Text>("Canvas Controller/Button Skill " + skill + "/Text Stack(Clone)").text;
	}

	static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	static string LastTrigger(Animator anim)
	{
		return anim.Triggers[anim.Triggers.Count - 1];
	}

	static bool CanBeHit
	{
		get { return (bool)typeof(PlayerHealth).GetField("canBeHit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player.GetComponent<PlayerHealth>()); }
	}

	/// <summary>A living monster between from and to ahead of the hero, at his height (or within height of it).</summary>
	static bool Ahead(float from, float to, float height = 1f)
	{
		Vector3 p = Player.transform.position;
		foreach (Transform enemy in ComponentCacher.Instance.StuffGenerater.aliveEnemy)
		{
			float dx = enemy.position.x - p.x;
			if (dx > from && dx < to && Math.Abs(enemy.position.y - p.y) < height)
				return true;
		}
		return false;
	}

	/// <summary>Taps the skill; it is in use, its cooldown counts down from its (whole) seconds and the other skills show locked.</summary>
	float Use(int skill, string cooldown)
	{
		killsBefore = kills;
		Run("tap Canvas Controller/Button Skill " + skill);
		Assert.True(Input.isSkillInUse);
		Assert.Equal(cooldown, Cooldown(skill));
		for (int other = 1; other <= 3; other++)
			Assert.Equal(other != skill, Locked(other));
		return Time.time;
	}

	/// <summary>Waits for the skill in use to end, its duration after it began; no skill shows locked then.</summary>
	void Ends(float began, float duration, bool attack = false)
	{
		WaitFor(() => !Input.isSkillInUse, duration + 1f, attack);
		Assert.InRange(Time.time - began, duration - 0.1f, duration + 0.2f);
		Assert.False(Locked(1) || Locked(2) || Locked(3));
	}

	/// <summary>
	/// Uses a skill that changes the swing when a monster comes in its reach, swings once and waits
	/// for the kill.
	/// </summary>
	float UseAndSwing(int skill, string cooldown, float reach)
	{
		WaitFor(() => Ahead(2.5f, reach) && Player.GetComponentInChildren<PlayerBaseAttack>().CheckForValidToAttack(), 20f, true);
		float began = Use(skill, cooldown);
		int before = kills;
		Run("tap Canvas Controller/Button Attack");
		WaitFor(() => kills > before, 1.5f);
		return began;
	}

	/// <summary>
	/// The top of the platform a swipe up reaches from here (or from the point ahead), if it goes
	/// on a while after it (else NaN).
	/// </summary>
	static float PlatformAbove(float ahead = 0f)
	{
		Vector2 from = Player.transform.Find("Upper Ray Point").position + new Vector3(ahead, 0f, 0f);
		BoxCollider2D box = (BoxCollider2D)Physics2D.Raycast(from, Vector2.up, 10f, 1 << GameplayPrefabs.HighGroundLayer).collider;
		if (box == null || box.transform.position.x + box.size.x / 2f - from.x < 5f)
			return float.NaN;
		return box.transform.position.y;
	}

	/// <summary>Swipes up when a platform is above, and sees the hero land on it.</summary>
	void SwipeUpOntoAPlatform(Func<bool> ready, float seconds = 20f)
	{
		WaitFor(() => !float.IsNaN(PlatformAbove()) && ready(), seconds, true);
		float top = PlatformAbove();
		Run("swipe up");
		WaitFor(() => Landed(top), 1f);
	}

	static bool Landed(float top)
	{
		return Math.Abs(Player.transform.position.y - top) < 0.05f && Player.isGrounded && !Player.GetComponent<Rigidbody2D>().isKinematic;
	}

	static bool CoinsAhead()
	{
		foreach (GameplayItem item in UnityEngine.Object.FindObjectsOfType(typeof(GameplayItem)))
		{
			Vector3 d = item.transform.position - Player.transform.position;
			if (item.gameplayItem == EGameplayItem.GOLD && d.x > 1f && d.x < 6f && d.y < 4f)
				return true;
		}
		return false;
	}

	static bool OnTheRoad()
	{
		return Math.Abs(Player.transform.position.y - GameplayPrefabs.RoadTop) < 0.05f;
	}

	/// <summary>Plays on, jumping for the magnets and double golds on the road.</summary>
	void CatchItems(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done() && !states.Contains(GameState.LOSE); t += 0.02f)
		{
			string line = Ahead(0.8f, 2.5f) ? "tap Canvas Controller/Button Attack" : "wait 0.02";
			Vector3 p = Player.transform.position;
			foreach (GameplayItem item in UnityEngine.Object.FindObjectsOfType(typeof(GameplayItem)))
			{
				float dx = item.transform.position.x - p.x, dy = item.transform.position.y - p.y;
				if ((item.gameplayItem == EGameplayItem.MAGNET || item.gameplayItem == EGameplayItem.DUALGOLD) && dy > 1.5f
					&& ((State is StickmanRunState && dx > 2.4f && dx < 3.2f) || ((State is StickmanJump1State || State is StickmanFallState) && dx > 1f && dx < 2.5f && Player.GetComponent<Rigidbody2D>().velocity.y < 2f)))
					line = "tap Canvas Controller/Button Jump";
			}
			game.Execute(line);
		}
	}

	/// <summary>Waits for a kill since the last skill was used, while it lasts.</summary>
	void Kills(float seconds)
	{
		WaitFor(() => kills > killsBefore, seconds);
		Assert.True(Input.isSkillInUse);
	}

	[Fact]
	public void Hero0_LongBladeBigBladeTornado_TimedByLevelPetAndPowerUp()
	{
		// Long Blade at level 2 (duration 5 s, cooldown 14 s), the Parrot's +10% duration and
		// Quick Skills' -20% cooldown.
		StartRun(0, 3, "tap Canvas Hero/Skill 1/Button Upgrade", "tap Canvas Power Up/Power Up 4/Button Buy", MoreHealth);
		Animator model = Player.transform.Find("Model").GetComponent<Animator>();
		PlayerBaseAttack baseAttack = Player.GetComponentInChildren<PlayerBaseAttack>();

		WaitFor(() => Ahead(1f, 4f), 35f);
		float began = Use(1, "11");
		Run("tap Canvas Controller/Button Skill 2");
		Assert.Equal("", Cooldown(2));
		// Attack swings the long blade, reaching far ahead.
		int before = kills;
		Run("tap Canvas Controller/Button Attack");
		Assert.Equal("Long Blade Run Atk", LastTrigger(model));
		WaitFor(() => kills > before, 1f);
		Ends(began, 5.5f, true);
		Run("wait 0.5", "tap Canvas Controller/Button Attack");
		Assert.Contains(LastTrigger(model), new string[] { "Atk1", "Atk2" });

		// Big Blade Fall: blades fall ahead and kill without a swing.
		WaitFor(() => Ahead(6f, 20f), 20f, true);
		began = Use(2, "16");
		Assert.True(Active("Fall Blade 0"));
		Kills(5.5f);
		Ends(began, 5.5f);

		// Tornado Sword: out of reach, faster, the base attack locked, the whirlwind striking.
		began = Use(3, "24");
		Assert.Equal(Player.runSpeed * 1.5f, Player.currentSpeed, 3);
		Assert.False(baseAttack.CheckForValidToAttack());
		Assert.False(CanBeHit);
		Kills(6.6f);
		Ends(began, 6.6f);
		Assert.Equal(Player.runSpeed, Player.currentSpeed, 3);
		Assert.True(baseAttack.CheckForValidToAttack());
		Assert.True(CanBeHit);

		// Long Blade's 11.2 s are over: its button takes a tap again.
		Assert.Equal("", Cooldown(1));
		Use(1, "11");
	}

	[Fact]
	public void Hero0_TornadoCutShortByThePortal_FreesTheAttackAndKeepsThePortalsDash()
	{
		StartRun(0, -1);
		Use(3, "30");
		Run("wait 1");
		// What the portal's trigger raises as the hero enters it.
		ComponentCacher.Instance.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
		Run("wait 0.1");
		Assert.False(Input.isSkillInUse);
		Assert.True(CanBeHit);
		Assert.True(Player.GetComponentInChildren<PlayerBaseAttack>().CheckForValidToAttack());
		Assert.Equal(Player.runSpeed * 1.5f, Player.currentSpeed, 3);
	}

	[Fact]
	public void Hero1_WindBladeShadowFlash()
	{
		StartRun(1, -1, MoreHealth);
		BoxCollider2D weapon = Player.transform.Find("Model/Weapon").GetComponent<BoxCollider2D>();

		// Wind Blade: the swing's blade flies ahead; the sword itself strikes no more.
		float began = UseAndSwing(1, "15", 8f);
		Assert.False(weapon.enabled);
		Assert.True(Active("Wind Blade 1 0") || Active("Wind Blade 2 0"));
		Ends(began, 4f, true);
		Assert.True(weapon.enabled);

		// Shadow: clones strike the monsters ahead.
		WaitFor(() => Ahead(1f, 8f, 5f), 15f, true);
		began = Use(2, "20");
		Kills(1f);
		Ends(began, 5f);

		// Flash: five dashes ahead, then the 30 s cooldown refills them.
		Assert.Equal("5", Stack(3));
		for (int i = 4; i >= 0; i--)
		{
			float x = Player.transform.position.x;
			Run("tap Canvas Controller/Button Skill 3", "wait 0.3");
			Assert.True(Player.transform.position.x - x > 6f);
			Assert.Equal(i == 0 ? "" : i.ToString(), Stack(3));
		}
		Assert.Equal("30", Cooldown(3));
		float y = Player.transform.position.x;
		Run("tap Canvas Controller/Button Skill 3", "wait 0.3");
		Assert.True(Player.transform.position.x - y < 4f);
		WaitFor(() => Stack(3) == "5", 31f, true);
		Assert.Equal("", Cooldown(3));
	}

	[Fact]
	public void Hero2_FireSwordsDragonsMeteors_SilentWithSoundOff()
	{
		StartRun(2, -1, MoreHealth, "toggle Canvas Setting/Toggle Sound off");
		Animator model = Player.transform.Find("Model").GetComponent<Animator>();

		// Fire Swords: Attack swings the fire swords, a volley from each fire point.
		float began = UseAndSwing(1, "15", 6f);
		Assert.Contains(model.Triggers, t => t.StartsWith("Fire Sword"));
		Assert.True(Active("Fire Sword 0") || Active("Fire Sword 3"));
		Ends(began, 4f, true);

		// Dragon Dance: two dragons fly about the screen, and leave when it ends.
		began = Use(2, "20");
		Run("wait 0.5");
		foreach (string dragon in new string[] { "Dragon 1", "Dragon 2" })
			Assert.InRange(GameObject.Find(dragon).transform.position.x - Camera.main.transform.position.x, -8f, 13f);
		Ends(began, 5f, true);
		WaitFor(() => !Active("Dragon 1") && !Active("Dragon 2"), 4f, true);

		// Meteor: meteors fall across the screen and kill, silent with the sound off.
		began = Use(3, "30");
		Kills(6f);
		Ends(began, 6f);
		foreach (AudioSource sound in GameObject.Find("Skill 3").transform.GetComponentsInChildren<AudioSource>())
			Assert.False(sound.isPlaying, sound.name);
	}

	[Fact]
	public void Hero3_SonicWaveCrescendoAria()
	{
		StartRun(3, -1, MoreHealth);
		Animator model = Player.transform.Find("Model").GetComponent<Animator>();

		// Sonic Wave: Attack plays a chord that sends a wave.
		float began = UseAndSwing(1, "15", 8f);
		Assert.Contains("Make wave", model.Triggers);
		Ends(began, 4f, true);

		// Crescendo: the hero flies up out of reach; a swipe in front of him sends a wave along the screen.
		began = Use(2, "20");
		Run("wait 1.1");
		Assert.Equal(0f, Player.transform.position.y, 2);
		Assert.False(CanBeHit);
		Run("swipe up");
		WaitFor(() => Active("Waves/Wave 0"), 1.5f);
		Kills(3f);
		Ends(began, 5f);
		Assert.True(CanBeHit);
		WaitFor(() => State is StickmanRunState, 3f);

		// Aria of Persistence: shielded while the ring about him strikes again and again.
		WaitFor(() => Ahead(0f, 3f, 2f), 20f, true);
		began = Use(3, "30");
		Assert.True(Active("Shield Effect") && !CanBeHit);
		Kills(3f);
		Ends(began, 6f);
		Assert.True(CanBeHit && !Active("Shield Effect"));
	}

	[Fact]
	public void Hero4_LightShieldInfinityHaloFinalSpark()
	{
		StartRun(4, -1, MoreHealth);

		// Light Shield: the monsters' blows are blocked while it lasts.
		float began = Use(1, "15");
		Assert.True(Active("Shield Effect") && !CanBeHit);
		Ends(began, 4f, true);
		Assert.True(CanBeHit && !Active("Shield Effect"));

		// Infinity Halo: a halo ahead fires light bullets.
		WaitFor(() => Ahead(2f, 8f), 20f, true);
		began = Use(2, "20");
		Assert.True(Active("Halo"));
		Kills(5f);
		Ends(began, 5f);

		// Final Spark: a beam ahead, five times, then the cooldown.
		Assert.Equal("5", Stack(3));
		WaitFor(() => Ahead(1f, 9f, 2f), 20f, true);
		int before = kills;
		Run("tap Canvas Controller/Button Skill 3");
		Assert.True(Active("Light Weapon"));
		WaitFor(() => kills > before, 0.5f);
		Assert.Equal("4", Stack(3));
		Assert.False(Input.isSkillInUse);
	}

	[Fact]
	public void Hero5_ScytheThunderMonster_SwipingInMonsterForm()
	{
		StartRun(5, -1, MoreHealth, "toggle Canvas Setting/Toggle Sound off");

		// Scythe Wheel: the swing throws a wheel that comes back.
		BoxCollider2D weapon = Player.transform.Find("Model/Weapon").GetComponent<BoxCollider2D>();
		float began = UseAndSwing(1, "15", 8f);
		Assert.False(weapon.enabled);
		Ends(began, 4f, true);
		WaitFor(() => !Active("Scythe Wheel 0"), 5f, true);

		// Thunderstorm: bolts across the screen, silent with the sound off.
		WaitFor(() => Ahead(1f, 10f, 5f), 20f, true);
		int before = kills;
		Run("tap Canvas Controller/Button Skill 2", "wait 0.2");
		Assert.True(Active("Thunder 5"));
		Assert.True(kills > before);
		Assert.Equal("4", Stack(2));
		Assert.False(GameObject.Find("Skill 2/SFX Thunder 0").GetComponent<AudioSource>().isPlaying);

		// Monster Transform: the monster takes the hero's place, faster and out of reach.
		// The change takes half a second; then the cooldown and the duration start.
		WaitFor(() => !float.IsNaN(PlatformAbove(6f)), 30f, true);
		Run("tap Canvas Controller/Button Skill 3");
		began = Time.time + 0.5f;
		Run("wait 0.6");
		Assert.Equal("30", Cooldown(3));
		Assert.True(Active("Monster Model") && !Active("Model"));
		Assert.Equal(Player.runSpeed * 1.3f, Player.currentSpeed, 3);
		Assert.False(CanBeHit);
		// Its swipe up lands it on the platform above.
		MonsterController monster = UnityEngine.Object.FindObjectOfType<MonsterController>();
		SwipeUpOntoAPlatform(() => monster.currentState is MonsterRunState || monster.currentState is MonsterRunAttackState, 3f);
		Ends(began, 6f, true);
		Run("wait 0.6");
		Assert.True(Active("Model") && !Active("Monster Model"));
		Assert.True(CanBeHit);
	}

	[Fact]
	public void Swipes_UpOntoThePlatformAboveAndDownToTheRoad()
	{
		StartRun(0, -1, MoreHealth);
		// Nothing above: the hero stays on the road.
		WaitFor(() => State is StickmanRunState && OnTheRoad() && !Physics2D.Raycast(Player.transform.Find("Upper Ray Point").position, Vector2.up, 10f, 1 << GameplayPrefabs.HighGroundLayer), 20f, true);
		Run("swipe up", "wait 0.3");
		Assert.True(OnTheRoad());

		// Running: up onto the platform above, then down to the road (two units below or more).
		SwipeUpOntoAPlatform(() => State is StickmanRunState && OnTheRoad() && PlatformAbove() > GameplayPrefabs.RoadTop + 2.1f);
		Assert.IsType<StickmanRunState>(State);
		Run("swipe down");
		WaitFor(() => OnTheRoad() && !Player.GetComponent<Rigidbody2D>().isKinematic, 0.5f);

		// In the first jump too.
		WaitFor(() => PlatformAbove() > Player.transform.position.y + 3f && State is StickmanRunState && OnTheRoad(), 20f, true);
		float top = PlatformAbove();
		Run("tap Canvas Controller/Button Jump");
		Assert.IsType<StickmanJump1State>(State);
		Run("swipe up");
		WaitFor(() => Landed(top), 1f);
	}

	[Fact]
	public void PowerUps_JetpackAtStartMagnetAndDoubleGoldButtons_EachUsedOnce()
	{
		StartRun(0, -1, "tap Canvas Power Up/Power Up 1/Button Buy", "tap Canvas Power Up/Power Up 2/Button Buy", "tap Canvas Power Up/Power Up 3/Button Buy");
		List<EPowerUp> bought = BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp;
		PlayerGoldManager gold = Player.GetComponent<PlayerGoldManager>();

		// The jetpack fires at START: the hero flies, drawing the coins, to x 60, then drops.
		Assert.Equal(new EPowerUp[] { EPowerUp.MAGNET, EPowerUp.DOUBLEGOLD }, bought);
		WaitFor(() => Player.transform.position.y > -0.01f, 3f);
		Assert.IsType<StickmanNoneState>(State);
		Assert.Equal(Player.transform, PlayerGoldManager.targetTrans);
		WaitFor(() => !Player.GetComponent<Rigidbody2D>().isKinematic, 10f);
		Assert.InRange(Player.transform.position.x, 60f, 61f);
		WaitFor(() => State is StickmanRunState && OnTheRoad(), 3f);
		Assert.False(Active("Power Up Manager/Active Jetpack"));

		// Magnet and double gold, when coins are coming: for 10 s the coins about the hero fly to him,
		// for 15 s each counts twice.
		WaitFor(() => CoinsAhead(), 30f, true);
		Run("tap Canvas Controller/Button Magnet", "tap Canvas Controller/Button Double Gold");
		float began = Time.time - 0.02f;
		Assert.False(Active("Canvas Controller/Button Magnet") || Active("Canvas Controller/Button Double Gold"));
		Assert.Empty(bought);
		Assert.True(Active("Icon MAGNET") && Active("Icon DUALGOLD") && PlayerGoldManager.targetTrans == Player.transform);
		Assert.Equal(2f, gold.RuntimeBonusFactor);
		int coins = gold.CollectedGold, worth = goldWorth;
		WaitFor(() => gold.CollectedGold > coins, 10f, true);
		Assert.Equal(coins + 2 * (goldWorth - worth), gold.CollectedGold);
		// (A magnet or a double gold caught on the road meanwhile would restart its time.)
		WaitFor(() => !PlayerGoldManager.isUsingAbility, 20f, true);
		if (!items.Contains(EGameplayItem.MAGNET))
			Assert.InRange(Time.time - began, 9.9f, 10.2f);
		WaitFor(() => gold.RuntimeBonusFactor == 1f, 20f, true);
		if (!items.Contains(EGameplayItem.DUALGOLD))
			Assert.InRange(Time.time - began, 14.9f, 15.2f);
	}

	[Fact]
	public void PowerUps_RoadMagnetAndDoubleGoldPickups_GiveTheSameEffects()
	{
		// They come rarely: the player runs again until he has caught one of each.
		bool magnet = false, doubled = false;
		for (int seed = 1; seed <= 30 && !(magnet && doubled); seed++)
		{
			StartRun(0, -1, seed, MoreHealth);
			PlayerGoldManager gold = Player.GetComponent<PlayerGoldManager>();
			CatchItems(() => items.Contains(EGameplayItem.MAGNET) || items.Contains(EGameplayItem.DUALGOLD), 45f);
			float caught = Time.time;
			if (items.Contains(EGameplayItem.MAGNET))
			{
				magnet = true;
				Assert.True(Active("Icon MAGNET") && Active("Magnet Effect"));
				Assert.Equal(Player.transform, PlayerGoldManager.targetTrans);
				WaitFor(() => !PlayerGoldManager.isUsingAbility && !Active("Icon MAGNET"), 11f);
				Assert.InRange(Time.time - caught, 9.9f, 10.2f);
			}
			else if (items.Contains(EGameplayItem.DUALGOLD))
			{
				doubled = true;
				Assert.True(Active("Icon DUALGOLD"));
				Assert.Equal(2f, gold.RuntimeBonusFactor);
				WaitFor(() => gold.RuntimeBonusFactor == 1f && !Active("Icon DUALGOLD"), 11f);
				Assert.InRange(Time.time - caught, 9.9f, 10.2f);
			}
		}
		Assert.True(magnet && doubled);
	}

	[Fact]
	public void Pets_FollowTheHero_TheirSkillsAct_TheirBonusesReachTheRun()
	{
		// Fire Fox, on the road behind the hero: its fire strikes the monsters ahead, the hero never swinging.
		StartRun(0, 4, MoreHealth);
		Transform pet = GameObject.Find("Pref Pet 4(Clone)").transform;
		WaitFor(() => kills > 0, 30f);
		Assert.InRange(Player.transform.position.x - pet.position.x, 0f, 6f);
		Assert.Equal(GameplayPrefabs.RoadTop, pet.position.y, 1);

		// Frost Bird, flying: the ice it throws sweeps ahead.
		StartRun(0, 5, MoreHealth);
		pet = GameObject.Find("Pref Pet 5(Clone)").transform;
		WaitFor(() => Active("Ice Bullet"), 4f);
		WaitFor(() => kills > 0, 30f);
		Assert.InRange(Player.transform.position.x - pet.position.x, 0f, 6f);
		Assert.True(pet.position.y > Player.transform.position.y);

		// Cat: every 3 s its magnet draws the coins to it; its level's gold and score bonuses
		// reach the run.
		StartRun(0, 0);
		pet = GameObject.Find("Pref Pet 0(Clone)").transform;
		WaitFor(() => PlayerGoldManager.targetTrans == pet, 4f);
		Assert.True(Active("Pref Pet 0(Clone)/Magnet Effect"));
		Assert.Equal(BinaryDataManager.Instance.Character0Data.GoldBonus + 0.05f, MainCharacterData.Instance.GoldBonusFactor, 3);
		Assert.Contains(MainCharacterData.Instance.listScoreSourceBonus, b => b.sourceName.EndsWith("Cat") && b.bonusFactor == 0.05f);
		// The coins it pulls end their flight above it and are collected: none is left hovering there.
		Run("wait 20");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType(typeof(GoldItem)), c => Vector3.Distance(((GoldItem)c).transform.position, pet.position + Vector3.up * 0.5f) < 0.5f);

		// Ghost: a heart more.
		StartRun(0, 1);
		Assert.Equal(5, Player.GetComponent<PlayerHealth>().CurrentHealth);
	}

	[Fact]
	public void SkillsCutShortByThePortal_LeaveNoWeaponOnAndTheHeroWhole()
	{
		// Flash: the portal comes in the middle of a dash; the hero shows again, falls and the dash's blow is off.
		StartRun(1, -1);
		Run("tap Canvas Controller/Button Skill 3");
		ComponentCacher.Instance.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
		Run("wait 0.3");
		Assert.True(Player.transform.Find("Model").GetComponent<MeshRenderer>().enabled);
		Assert.False(Player.GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(Active("Flash Weapon"));

		// Crescendo: the portal comes while the hero rises; nothing of the flight starts after it.
		StartRun(3, -1);
		Use(2, "20");
		Run("wait 0.5");
		ComponentCacher.Instance.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
		Run("wait 1");
		Assert.False(Active("Aria Aura") || Active("Demo Hand"));
		Assert.False(GameObject.Find("Skill 2/SFX Guitar").GetComponent<AudioSource>().isPlaying);
		WaitFor(() => State is StickmanRunState, 3f);

		// Aria of Persistence: the portal comes while the ring strikes; it strikes no more.
		Use(3, "30");
		ComponentCacher.Instance.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
		Run("wait 1");
		Assert.False(Active("Aria Ring"));
	}
}
