// Builders of the heroes' skill objects (each hero's three CharacterSkill subclasses with the weapons, bullets and effects their fields need) and of the pets' skills, for the hero and pet prefabs of GameplayPrefabs.
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static class SkillPrefabs
{
	const int WeaponLayer = GameplayPrefabs.PlayerWeaponLayer;

	/// <summary>The parts of a hero prefab the skills point at.</summary>
	class Hero
	{
		public GameObject root, model;
		public Animator anim;
		public AnimationEventTrigger modelEvents;
		public SkillEventReceiver receiver;
		public PlayerMovement movement;
		public StickmanController stickman;
		public PlayerInput input;
		public PlayerHealth health;
		public PlayerBaseAttack baseAttack;
		public Rigidbody2D body;
		public BoxCollider2D box, weapon;
		public int id;
	}

	/// <summary>
	/// Adds the hero's three skills (Manual Skill Data/Character id/Skill 1..3) to its prefab, and
	/// to its model the clips' events the skills listen to.
	/// </summary>
	public static void AddHeroSkills(GameObject root, int id)
	{
		// The project's layer matrix: the skills' weapons meet the monsters and nothing else.
		foreach (int layer in new int[] { GameplayPrefabs.GroundLayer, GameplayPrefabs.HighGroundLayer, GameplayPrefabs.PlayerLayer, GameplayPrefabs.ItemLayer, GameplayPrefabs.EnemyAttackLayer, WeaponLayer })
			Physics2D.IgnoreLayerCollision(WeaponLayer, layer);

		Hero h = new Hero();
		h.id = id;
		h.root = root;
		h.model = root.transform.Find("Model").gameObject;
		h.anim = h.model.GetComponent<Animator>();
		h.movement = root.GetComponent<PlayerMovement>();
		h.stickman = root.GetComponent<StickmanController>();
		h.input = root.GetComponent<PlayerInput>();
		h.health = root.GetComponent<PlayerHealth>();
		h.body = root.GetComponent<Rigidbody2D>();
		h.box = root.GetComponent<BoxCollider2D>();
		h.weapon = h.model.transform.Find("Weapon").GetComponent<BoxCollider2D>();
		h.baseAttack = root.transform.Find("Base Attack").GetComponent<PlayerBaseAttack>();

		// The attack clips' moment of the hit: the skills that fire on each swing add to its list.
		h.modelEvents = Add<AnimationEventTrigger>(h.model);
		foreach (string attack in new string[] { "Atk1", "Atk2", "JumpAtk1", "JumpAtk2" })
			h.anim.AddEvent(attack, 0.1f, "InvokeDamageEvent");
		h.receiver = Add<SkillEventReceiver>(h.model);

		switch (id)
		{
			case 0:
				AddLongBlade(h);
				AddBigBladeFall(h);
				AddTornadoSword(h);
				break;
			case 1:
				AddWindBlade(h);
				AddShadow(h);
				AddFlash(h);
				break;
			case 2:
				AddFireMultiSword(h);
				AddDragonDance(h);
				AddMeteor(h);
				break;
			case 3:
				AddSonicWave(h);
				AddCrescendo(h);
				AddAriaOfPersistence(h);
				break;
			case 4:
				AddLightShield(h);
				AddInfinityHalo(h);
				AddFinalSpark(h);
				break;
			case 5:
				AddScytheWheel(h);
				AddThunderStorm(h);
				AddMonsterTransform(h);
				break;
		}
	}

	// ------------------------------------------------------------------ hero 0

	/// <summary>A long blade swung on Attack while the skill lasts; each swing's clip draws it out.</summary>
	static void AddLongBlade(Hero h)
	{
		LongBladeSkill skill = Skill<LongBladeSkill>(h, 1);
		GameObject go = skill.gameObject;
		skill.longWeapon = Go("Long Weapon", go, false);
		Strike(skill.longWeapon, new Vector2(5f, 1.4f), new Vector2(2.6f, 1.1f), false);
		HideAfter(skill.longWeapon, 0.2f);
		skill.animModelStickEvent = h.modelEvents;
		skill.listEffectDir = Many<ParticleSystem>(go, "Effect Dirt", 2);
		ClipHit(h, new string[] { "Long Blade Run Atk" }, skill.FireBlade, skill.GenerateEffectOnHit);
	}

	/// <summary>Blades falling ahead of the hero, one every delayFall seconds.</summary>
	static void AddBigBladeFall(Hero h)
	{
		BigBladeFallSkill skill = Skill<BigBladeFallSkill>(h, 2);
		GameObject go = skill.gameObject;
		skill.delayFall = 0.3f;
		List<FallBlade> blades = new List<FallBlade>();
		for (int i = 0; i < 10; i++)
		{
			GameObject blade = Go("Fall Blade " + i, go, false);
			// The blade flies along its right, turned to point down.
			blade.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			Strike(blade, new Vector2(1.6f, 2.5f), Vector2.zero, true);
			FallBlade fall = Add<FallBlade>(blade);
			fall.fallSpeed = 25f;
			fall.groundY = GameplayPrefabs.RoadTop;
			blades.Add(fall);
		}
		Set(skill, "fallBladePool", blades);
		skill.listDirEffect = new List<Transform>();
		for (int i = 0; i < 3; i++)
		{
			GameObject effect = Go("Dir Effect " + i, go, false);
			HideAfter(effect, 0.5f);
			skill.listDirEffect.Add(effect.transform);
		}
		skill.asSFXMuaKiem = Many<AudioSource>(go, "SFX Mua Kiem", 2);
	}

	/// <summary>A whirlwind around the hero: its hit box flickers while the tornado shows.</summary>
	static void AddTornadoSword(Hero h)
	{
		TornadoSwordSkill skill = Skill<TornadoSwordSkill>(h, 3);
		GameObject go = skill.gameObject;
		skill.playerHealth = h.health;
		skill.characterModel = h.model;
		GameObject tornado = Go("Tornado", go, false);
		skill.dynamicWeapon = Strike(tornado, new Vector2(3f, 2.6f), new Vector2(0.6f, 1f), false);
		Listen(skill.activeTornado, Switch(go, tornado, true).Call);
		Listen(skill.deActiveTornado, Switch(go, tornado, false).Call);
	}

	// ------------------------------------------------------------------ hero 1

	/// <summary>While the skill lasts, each swing's hit fires a wind blade instead of striking.</summary>
	static void AddWindBlade(Hero h)
	{
		WindBladeSkill skill = Skill<WindBladeSkill>(h, 1);
		GameObject go = skill.gameObject;
		skill.bladeSpeed = 15f;
		skill.weaponBox2D = h.weapon;
		skill.animModelStickEvent = h.modelEvents;
		Set(skill, "blade1Pool", Pool(go, "Wind Blade 1", 3, new Vector2(1f, 1.4f)));
		Set(skill, "blade2Pool", Pool(go, "Wind Blade 2", 3, new Vector2(1f, 1.4f)));
	}

	/// <summary>Shadow clones striking the monsters ahead; each clone's swing ends by freeing it.</summary>
	static void AddShadow(Hero h)
	{
		ShadowSkill skill = Skill<ShadowSkill>(h, 2);
		skill.characterTrans = h.root.transform;
		skill.playerHealth = h.health;

		// A prefab of its own (the skill instantiates five): an asset outside the hero.
		GameObject clone = Go("Shadow Clone", null, false);
		Animator anim = Add<Animator>(clone);
		Add<TheShadowController>(clone);
		Strike(clone, new Vector2(3f, 1.6f), new Vector2(1.5f, 0.8f), true);
		anim.AddEvent("Atk1", 0.4f, "DeactiveClone");
		anim.AddEvent("Atk2", 0.4f, "DeactiveClone");
		GameplayPrefabs.Defaults(clone);
		skill.shadowClone = clone;
	}

	/// <summary>Dashes ahead, striking on the way; five uses, then the cooldown refills them.</summary>
	static void AddFlash(Hero h)
	{
		Flash skill = Skill<Flash>(h, 3);
		GameObject go = skill.gameObject;
		skill.speed = 30f;
		skill.distance = 6f;
		skill.phiHo = Go("Phi Ho", go);
		Add<ParticleSystem>(skill.phiHo);
		skill.boxWeapon = Go("Flash Weapon", go, false);
		Strike(skill.boxWeapon, new Vector2(2f, 1.6f), new Vector2(0.5f, 0.8f), false);
		skill.textStack = StackText();
		skill.meshRenderer = Add<MeshRenderer>(h.model);
		skill.rigid2D = h.body;
		skill.box2D = h.box;
	}

	// ------------------------------------------------------------------ hero 2

	/// <summary>While the skill lasts, Attack swings the fire swords: one volley from each fire point.</summary>
	static void AddFireMultiSword(Hero h)
	{
		FireMultiSwordSkill skill = Skill<FireMultiSwordSkill>(h, 1);
		GameObject go = skill.gameObject;
		skill.listMultiSwordBullet = Bullets(go, "Fire Sword", 9, 20f, new Vector2(0.8f, 0.8f));
		// Each point's local position is its volley's direction.
		GameObject points = Go("Fire Points", go);
		points.transform.localPosition = new Vector3(0.5f, 1.2f, 0f);
		skill.listPositionFireBullet = new List<Transform>();
		foreach (float y in new float[] { 0.4f, 0f, -0.4f })
		{
			Transform point = Go("Fire Point", points).transform;
			point.localPosition = new Vector3(1f, y, 0f);
			skill.listPositionFireBullet.Add(point);
		}
		skill.asSFXMultiBlade = Many<AudioSource>(go, "SFX Multi Blade", 2);
		skill.playerMovement = h.movement;
		skill.playerBaseAttack = h.baseAttack;
		skill.anim = h.anim;
		h.receiver.fireMultiSword = skill;
		h.anim.AddEvent("Fire Sword 1", 0f, "RearmFireSword");
		h.anim.AddEvent("Fire Sword 2", 0f, "RearmFireSword");
		ClipHit(h, new string[] { "Fire Sword 1", "Fire Sword 2" }, skill.FireSwordCallback2);
	}

	/// <summary>Two dragons flying about the screen for the skill's duration.</summary>
	static void AddDragonDance(Hero h)
	{
		DragonDanceSkill skill = Skill<DragonDanceSkill>(h, 2);
		GameObject go = skill.gameObject;
		skill.playerHealth = h.health;
		for (int i = 1; i <= 2; i++)
		{
			// Awake on the scene's first frame finds the dragon's trail, so the dragon is active,
			// its flight off and parked far below the road until summoned.
			GameObject dragonGo = Go("Dragon " + i, go);
			dragonGo.transform.localPosition = new Vector3(0f, -100f, 0f);
			DragonController dragon = Add<DragonController>(dragonGo);
			dragon.enabled = false;
			Set(dragon, "disapearY", 8f);
			Add<TrailRenderer>(Go("Trail", dragonGo));
			Strike(dragonGo, new Vector2(2.5f, 2f), Vector2.zero, true);
			Set(skill, "dragon" + i, dragon);
		}
		Set(skill, "asSFXDragon", Add<AudioSource>(Go("SFX Dragon", go)));
	}

	/// <summary>Meteors falling across the screen for the skill's duration.</summary>
	static void AddMeteor(Hero h)
	{
		MeteorSkill skill = Skill<MeteorSkill>(h, 3);
		GameObject go = skill.gameObject;
		Set(skill, "meteorSpeed", 12f);
		List<Transform> meteors = new List<Transform>();
		List<ParticleSystem> groundFx = new List<ParticleSystem>();
		List<GameObject> craters = new List<GameObject>();
		for (int i = 0; i < 5; i++)
		{
			GameObject meteor = Go("Meteor " + i, go, false);
			Strike(meteor, new Vector2(1.2f, 1.2f), Vector2.zero, true);
			meteors.Add(meteor.transform);
			groundFx.Add(Add<ParticleSystem>(Go("Fx Ground " + i, go)));
			GameObject crater = Go("Fx Ground 2 " + i, go, false);
			HideAfter(crater, 0.5f);
			craters.Add(crater);
		}
		Set(skill, "listMeteor", meteors);
		Set(skill, "listFxGround", groundFx);
		Set(skill, "listFxGround2", craters);
		Set(skill, "listExplosionSound", Many<AudioSource>(go, "SFX Explosion", 2));
		Set(skill, "listFallSound", Many<AudioSource>(go, "SFX Fall", 2));
	}

	// ------------------------------------------------------------------ hero 3

	/// <summary>While the skill lasts, Attack plays the guitar: each chord's clip sends a sonic wave.</summary>
	static void AddSonicWave(Hero h)
	{
		SonicWaveSkill skill = Skill<SonicWaveSkill>(h, 1);
		GameObject go = skill.gameObject;
		skill.animModelStickEvent = h.modelEvents;
		Set(skill, "sonicWavePool", Bullets(go, "Sonic Wave", 6, 15f, new Vector2(1f, 1.4f)));
		GameObject source = Go("Wave Source", go);
		source.transform.localPosition = new Vector3(0.5f, 1.1f, 0f);
		Set(skill, "sourcePosition", source.transform);
		Set(skill, "sfxGuitarMusic", Add<AudioSource>(Go("SFX Guitar", go)));
		Set(skill, "fxMusic", Go("Fx Music", go, false));
		Set(skill, "playerBaseAttack", h.baseAttack);
		ClipHit(h, new string[] { "Make wave" }, skill.FireSonicWave);
	}

	/// <summary>
	/// The hero flies up, out of reach; a swipe draws a trail, and a trail leaving the hero's aura
	/// sends a wave along the screen.
	/// </summary>
	static void AddCrescendo(Hero h)
	{
		CrescendoSkill skill = Skill<CrescendoSkill>(h, 2);
		GameObject go = skill.gameObject;
		Set(skill, "playerHealth", h.health);
		Set(skill, "playerTrans", h.root.transform);
		GameObject aura = Go("Aria Aura", go, false);
		Strike(aura, new Vector2(6f, 3f), new Vector2(3f, 0.8f), false);
		Set(skill, "weapon", aura.transform);
		// The trail follows the finger; its leaving the aura is the swipe's stroke.
		GameObject trail = Go("Trail", go, false);
		Add<TrailRenderer>(trail);
		BoxCollider2D trailBox = Add<BoxCollider2D>(trail);
		trailBox.isTrigger = true;
		trailBox.size = new Vector2(0.5f, 0.5f);
		TrailSwipeAttack stroke = Add<TrailSwipeAttack>(trail);
		stroke.onTriggerExitEvent = new UnityEvent[] { GameplayPrefabs.Event(skill.MakeAriaWave) };
		Set(skill, "trail", trail.transform);
		Set(skill, "demoHand", Go("Demo Hand", go, false).transform);
		Set(skill, "playerAnim", h.anim);
		Set(skill, "rigid2D", h.body);
		Set(skill, "waveEffect", Add<ParticleSystem>(Go("Wave Effect", go)));
		// The waves run along the hero's line, as high as the screen.
		GameObject waves = Go("Waves", go);
		List<Transform> colliders = new List<Transform>();
		for (int i = 0; i < 3; i++)
		{
			GameObject wave = Go("Wave " + i, waves, false);
			Strike(wave, new Vector2(1.5f, 10f), Vector2.zero, false);
			colliders.Add(wave.transform);
		}
		Set(skill, "colliderWave", colliders);
		Set(skill, "sfxGuitarMusic", Add<AudioSource>(Go("SFX Guitar", go)));
	}

	/// <summary>A shield that keeps the hero from harm while a ring around him strikes again and again.</summary>
	static void AddAriaOfPersistence(Hero h)
	{
		AriaOfPersistenceSkill skill = Skill<AriaOfPersistenceSkill>(h, 3);
		GameObject go = skill.gameObject;
		Set(skill, "playerHealth", h.health);
		Set(skill, "shieldEffect", Go("Shield Effect", go, false));
		GameObject ring = Go("Aria Ring", go, false);
		ring.layer = WeaponLayer;
		CircleCollider2D circle = Add<CircleCollider2D>(ring);
		circle.isTrigger = true;
		circle.radius = 3.5f;
		circle.offset = new Vector2(0.5f, 0.8f);
		Set(skill, "dynamicWeapon", ring);
		Set(skill, "sfxMusicShield", Add<AudioSource>(Go("SFX Shield", go)));
	}

	// ------------------------------------------------------------------ hero 4

	static void AddLightShield(Hero h)
	{
		LightShield skill = Skill<LightShield>(h, 1);
		skill.playerHealth = h.health;
		skill.shieldEffect = Go("Shield Effect", skill.gameObject, false);
	}

	/// <summary>A halo placed ahead of the hero, firing light bullets for the skill's duration.</summary>
	static void AddInfinityHalo(Hero h)
	{
		InfinityHaloSkill skill = Skill<InfinityHaloSkill>(h, 2);
		GameObject go = skill.gameObject;
		Set(skill, "delayFire", 0.3f);
		Set(skill, "offsetFire", 0.5f);
		Set(skill, "haloEffect", Go("Halo", go, false).transform);
		Set(skill, "sfxActivateSound", Add<AudioSource>(Go("SFX Activate", go)));
		Set(skill, "asSFXFire", Many<AudioSource>(go, "SFX Fire", 2));
		Set(skill, "lightBulletPool", Bullets(go, "Light Bullet", 6, 18f, new Vector2(1f, 0.6f)));
		List<Transform> flashes = new List<Transform>();
		for (int i = 0; i < 6; i++)
		{
			GameObject flash = Go("Fire Effect " + i, go, false);
			HideAfter(flash, 0.2f);
			flashes.Add(flash.transform);
		}
		Set(skill, "listFireEffect", flashes);
	}

	/// <summary>A beam of light ahead of the hero; five uses, then the cooldown refills them.</summary>
	static void AddFinalSpark(Hero h)
	{
		FinalSparkSkill skill = Skill<FinalSparkSkill>(h, 3);
		GameObject go = skill.gameObject;
		Set(skill, "playerMovement", h.movement);
		Set(skill, "anim", h.anim);
		skill.textStack = StackText();
		Set(skill, "asSFXFlash", Add<AudioSource>(Go("SFX Flash", go)));
		GameObject beam = Go("Light Weapon", go, false);
		Strike(beam, new Vector2(10f, 3f), new Vector2(5.5f, 1.1f), false);
		HideAfter(beam, 0.3f);
		Set(skill, "lightWeapon", beam);
		h.anim.AddEvent("Light Attack", 0.3f, "FinishAttackAnimation");
	}

	// ------------------------------------------------------------------ hero 5

	/// <summary>While the skill lasts, each swing's hit throws a scythe wheel that comes back.</summary>
	static void AddScytheWheel(Hero h)
	{
		ScytheWheelSkill skill = Skill<ScytheWheelSkill>(h, 1);
		GameObject go = skill.gameObject;
		skill.bladeSpeed = 15f;
		skill.weaponBox2D = h.weapon;
		skill.animModelStickEvent = h.modelEvents;
		Set(skill, "wheelPool", Pool(go, "Scythe Wheel", 3, new Vector2(1.2f, 1.2f)));
		Set(skill, "asSFXWheel", Add<AudioSource>(Go("SFX Wheel", go)));
	}

	/// <summary>Bolts striking across the screen; five uses, then the cooldown refills them.</summary>
	static void AddThunderStorm(Hero h)
	{
		ThunderStormSkill skill = Skill<ThunderStormSkill>(h, 2);
		GameObject go = skill.gameObject;
		Set(skill, "playerMovement", h.movement);
		Set(skill, "anim", h.anim);
		skill.textStack = StackText();
		Set(skill, "listASThunder", Many<AudioSource>(go, "SFX Thunder", 2));
		List<Transform> bolts = new List<Transform>();
		for (int i = 0; i < 6; i++)
		{
			GameObject bolt = Go("Thunder " + i, go, false);
			Strike(bolt, new Vector2(2f, 12f), Vector2.zero, true);
			HideAfter(bolt, 0.3f);
			bolts.Add(bolt.transform);
		}
		Set(skill, "listThunder", bolts);
		h.anim.AddEvent("Light Attack", 0.3f, "FinishAttackAnimation");
	}

	/// <summary>
	/// The hero turns into the monster: a model of its own with its clips' events, driven by the
	/// MonsterController while the form lasts.
	/// </summary>
	static void AddMonsterTransform(Hero h)
	{
		MonsterTransform skill = Skill<MonsterTransform>(h, 3);
		GameObject go = skill.gameObject;
		Set(skill, "overrideBaseAttackCooldown", 0.3f);
		skill.speedUpFactor = 1.3f;
		skill.fxTransform = Add<ParticleSystem>(Go("Fx Transform", go));
		skill.asSFXStepBull = Many<AudioSource>(go, "SFX Step Bull", 2);
		skill.characterModel = h.model;
		skill.playerMovement = h.movement;
		skill.playerHealth = h.health;

		GameObject monster = Go("Monster Model", go, false);
		Animator anim = Add<Animator>(monster);
		MonsterController controller = Add<MonsterController>(monster);
		SkillEventReceiver receiver = Add<SkillEventReceiver>(monster);
		receiver.strikeWeapon = Go("Monster Weapon", monster, false);
		Strike(receiver.strikeWeapon, new Vector2(2.6f, 1.6f), new Vector2(1.5f, 1f), false);
		foreach (string attack in new string[] { "Atk", "JumpAtk" })
		{
			anim.AddEvent(attack, 0.05f, "StrikeOn");
			anim.AddEvent(attack, 0.2f, "StrikeOff");
			anim.AddEvent(attack, 0.3f, "FinishAttackAnimation");
		}
		controller.playerBaseAttack = h.baseAttack;
		controller.stickmanController = h.stickman;
		controller.playerMovement = h.movement;
		controller.playerRigid2D = h.body;
		controller.playerInput = h.input;
		controller.anim = anim;
		skill.monsterController = controller;
	}

	// ------------------------------------------------------------------ pets

	/// <summary>The pet's skill as its Manual Pet Data names it: the Cat's magnet, the Fire Fox's fire, the Frost Bird's ice.</summary>
	public static void AddPetSkill(GameObject root, int id)
	{
		switch (id)
		{
			case 0:
				PetMagnetSkill magnet = Add<PetMagnetSkill>(root);
				magnet.magnetEffect = Go("Magnet Effect", root, false);
				break;
			case 4:
				PetFireSkill fire = Add<PetFireSkill>(root);
				fire.speed = 10f;
				fire.firePosition = Go("Fire Position", root).transform;
				fire.firePosition.localPosition = new Vector3(0.5f, 0.5f, 0f);
				GameObject bullet = Go("Fire Bullet", root, false);
				fire.box2D = Strike(bullet, new Vector2(2f, 2f), Vector2.zero, true);
				fire.fireBullet = bullet.transform;
				break;
			case 5:
				PetIceSkill ice = Add<PetIceSkill>(root);
				ice.firePos = Go("Fire Position", root).transform;
				ice.firePos.localPosition = new Vector3(0.5f, 0f, 0f);
				GameObject shard = Go("Ice Bullet", root, false);
				Strike(shard, new Vector2(1f, 3f), Vector2.zero, true);
				MoveRotation move = Add<MoveRotation>(shard);
				move.moveSpeed = 12f;
				move.moveRotation = Vector3.right;
				// The ice sweeps ahead for a while, then breaks.
				DelayedCall breaking = Add<DelayedCall>(shard);
				breaking.delay = 1.2f;
				Listen(breaking.calls, ice.BreakTheIce);
				Add<OnEnableInvoker>(shard).enableEvent = new UnityEvent[] { GameplayPrefabs.Event(breaking.Call) };
				ice.iceBullet = shard.transform;
				ice.brokeEffect = Add<ParticleSystem>(Go("Broke Effect", root));
				break;
		}
	}

	// ------------------------------------------------------------------ parts

	/// <summary>A skill on a child of the hero of its own (with its sound), bound to its button.</summary>
	static T Skill<T>(Hero h, int number) where T : CharacterSkill
	{
		GameObject go = Go("Skill " + number, h.root);
		T skill = Add<T>(go);
		Set(skill, "skillNumber", number);
		skill.skillSprite = Icon(string.Format("Hero {0} Skill {1}", h.id, number));
		skill.skillLockSprite = Icon(string.Format("Hero {0} Skill {1} Lock", h.id, number));
		skill.playerInput = h.input;
		skill.stickmanController = h.stickman;
		Add<AudioSource>(go);
		return skill;
	}

	/// <summary>
	/// A hit box of the skills' weapon layer: on the hero's body, or on a kinematic body of its own
	/// for what flies free of him.
	/// </summary>
	static BoxCollider2D Strike(GameObject go, Vector2 size, Vector2 offset, bool ownBody)
	{
		go.layer = WeaponLayer;
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.isTrigger = true;
		box.size = size;
		box.offset = offset;
		if (ownBody)
			Add<Rigidbody2D>(go).isKinematic = true;
		return box;
	}

	/// <summary>Pooled hit boxes flying free, inactive until fired.</summary>
	static List<Transform> Pool(GameObject parent, string name, int count, Vector2 size)
	{
		List<Transform> pool = new List<Transform>();
		for (int i = 0; i < count; i++)
		{
			GameObject go = Go(name + " " + i, parent, false);
			Strike(go, size, Vector2.zero, true);
			pool.Add(go.transform);
		}
		return pool;
	}

	static List<MultiSwordBullet> Bullets(GameObject parent, string name, int count, float speed, Vector2 size)
	{
		List<MultiSwordBullet> bullets = new List<MultiSwordBullet>();
		foreach (Transform t in Pool(parent, name, count, size))
		{
			MultiSwordBullet bullet = Add<MultiSwordBullet>(t.gameObject);
			bullet.moveSpeed = speed;
			bullet.moveRotation = Vector3.right;
			bullets.Add(bullet);
		}
		return bullets;
	}

	/// <summary>An effect or weapon that switches itself off a while after it shows.</summary>
	static void HideAfter(GameObject go, float delay)
	{
		Add<OnEnableInvoker>(go).enableEvent = new UnityEvent[] { GameplayPrefabs.Event(Switch(go, go, false, delay).Call) };
	}

	static SetActiveCall Switch(GameObject host, GameObject target, bool value, float delay = 0f)
	{
		SetActiveCall call = Add<SetActiveCall>(host);
		call.target = target;
		call.value = value;
		call.delay = delay;
		return call;
	}

	/// <summary>The skill clips' moment of the hit raises the calls; the clips end as the attack clips do.</summary>
	static void ClipHit(Hero h, string[] clips, params UnityAction[] calls)
	{
		foreach (UnityAction call in calls)
			Listen(h.receiver.skillHit, call);
		foreach (string clip in clips)
		{
			h.anim.AddEvent(clip, 0.1f, "SkillHit");
			h.anim.AddEvent(clip, 0.3f, "FinishAttackAnimation");
		}
	}

	/// <summary>
	/// The stack count a stack skill copies under its button: a prefab of its own, outside the
	/// hero.
	/// </summary>
	static Text StackText()
	{
		Text text = Go("Text Stack").AddComponent<Text>();
		text.text = "5";
		return text;
	}
}

/// <summary>
/// Stands in for the skill clips of a model: the events they call by name raise the skill's calls
/// at the clip's hit, re-arm the fire swords, and switch the monster's weapon on and off.
/// </summary>
public class SkillEventReceiver : MonoBehaviour
{
	public UnityEvent skillHit;
	public FireMultiSwordSkill fireMultiSword;
	public GameObject strikeWeapon;

	void SkillHit()
	{
		skillHit.Invoke();
	}

	void RearmFireSword()
	{
		fireMultiSword.SetTriggerFlag(false);
	}

	void StrikeOn()
	{
		strikeWeapon.SetActive(true);
	}

	void StrikeOff()
	{
		strikeWeapon.SetActive(false);
	}
}

/// <summary>
/// Stands in for a UnityEvent's persistent call made a while later (as a clip or an invoker's
/// delay would): Call raises the calls after the delay, on the copy when instantiated.
/// </summary>
public class DelayedCall : MonoBehaviour
{
	public float delay;
	public UnityEvent calls;

	public void Call()
	{
		Invoke("Raise", delay);
	}

	void Raise()
	{
		calls.Invoke();
	}
}
