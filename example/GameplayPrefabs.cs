// Builders of the prefabs a run uses: the heroes and pets loaded by path, the pooled grounds, enemies, traps and coins the launch scene's ScriptablePoolCreater fills, and the road items.
using System;
using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using UnityEngine;
using UnityEngine.Events;
using static Build;

public static class GameplayPrefabs
{
	// Layers of the project's physics: the masks of PlayerMovement name the first two.
	public const int GroundLayer = 8;
	public const int HighGroundLayer = 9;
	public const int PlayerLayer = 10;
	public const int EnemyLayer = 11;
	public const int ItemLayer = 12;
	// The skills' and pets' weapons meet only what they strike; the triggers that hurt the hero
	// when anything enters them (a monster's attack zone, traps) are kept apart from them.
	public const int PlayerWeaponLayer = 13;
	public const int EnemyAttackLayer = 14;

	// Prefabs that scenes reference directly (not loaded by the scripts) live under this path.
	const string Host = "Host Prefabs/";

	// The y of the top of the road: ground enemies stand at -2.74 and ground traps at -2.9.
	public const float RoadTop = -2.9f;

	public static readonly float[] HighGroundWidth = { 3f, 5f, 7f };

	public static CloneStore HighGround1Store, HighGround2Store, HighGround3Store, SwordTrapStore, GoldStore, FxGoldStore, JavelinStore;
	public static CloneStore[] EnemyStores;

	public static void Register()
	{
		// The clone stores are assets shared by the launch and gameplay scenes.
		HighGround1Store = Store("High Ground 1 Store");
		HighGround2Store = Store("High Ground 2 Store");
		HighGround3Store = Store("High Ground 3 Store");
		SwordTrapStore = Store("Sword Trap Store");
		GoldStore = Store("Gold Store");
		FxGoldStore = Store("Fx Gold Store");
		JavelinStore = Store("Javelin Store");
		EnemyStores = new CloneStore[5];
		for (int i = 0; i < 5; i++)
			EnemyStores[i] = Store(string.Format("Enemy {0} Store", i + 1));

		for (int i = 0; i < 6; i++)
		{
			int id = i;
			EngineHost.RegisterPrefab(string.Format("Prefabs/Character/Stickman {0}", id), () => Hero(id));
			EngineHost.RegisterPrefab(string.Format("Prefabs/Pets/Pref Pet {0}", id), () => Pet(id));
		}

		for (int i = 1; i <= 3; i++)
		{
			int kind = i;
			EngineHost.RegisterPrefab(Host + "High Ground " + kind, () => HighGroundPrefab(kind));
		}
		for (int i = 1; i <= 5; i++)
		{
			int id = i;
			EngineHost.RegisterPrefab(Host + "Enemy " + id, () => Enemy(id));
		}
		EngineHost.RegisterPrefab(Host + "Sword Trap Small", () => SwordTrap("Sword Trap Small", new Vector2(0.6f, 0.6f)));
		EngineHost.RegisterPrefab(Host + "Sword Trap Big", () => SwordTrap("Sword Trap Big", new Vector2(1f, 0.9f)));
		EngineHost.RegisterPrefab(Host + "Javelin", Javelin);
		EngineHost.RegisterPrefab(Host + "Gold", Gold);
		EngineHost.RegisterPrefab(Host + "Fx Gold", FxGold);

		Item("Dual Gold Item", EGameplayItem.DUALGOLD, 10f);
		Item("Plus Health Item", EGameplayItem.PLUSHEALTH, 1f);
		Item("Stamina Item", EGameplayItem.STAMINA, 1f);
		Item("Magnet Item", EGameplayItem.MAGNET, 10f);
		Item("Pack Gold Item", EGameplayItem.PACKGOLD, 50f);
		Item("Headstone Material", EGameplayItem.HEADSTONE, 1f);
		Item("Dog Bone Material", EGameplayItem.DOGBONE, 1f);
		Item("Hot Dog Material", EGameplayItem.HOTDOG, 1f);
		Item("Fire Tail Material", EGameplayItem.FIRETAIL, 1f);
		Item("Ice Stone Material", EGameplayItem.ICESTONE, 1f);
	}

	/// <summary>
	/// The ScriptablePoolCreater of the launch scene, on a root object (it keeps itself with
	/// DontDestroyOnLoad), with the stores and the pooled prefabs.
	/// </summary>
	public static void AddPools(GameObject launchRoot)
	{
		ScriptablePoolCreater pool = Add<ScriptablePoolCreater>(launchRoot);
		pool.highGround1Store = HighGround1Store;
		pool.highGround2Store = HighGround2Store;
		pool.highGround3Store = HighGround3Store;
		pool.swordTrapStore = SwordTrapStore;
		pool.enemy1Store = EnemyStores[0];
		pool.enemy2Store = EnemyStores[1];
		pool.enemy3Store = EnemyStores[2];
		pool.enemy4Store = EnemyStores[3];
		pool.enemy5Store = EnemyStores[4];
		pool.goldStore = GoldStore;
		pool.fxGoldStore = FxGoldStore;
		pool.javelinStore = JavelinStore;
		pool.pfEnemy1 = Load("Enemy 1");
		pool.pfEnemy2 = Load("Enemy 2");
		pool.pfEnemy3 = Load("Enemy 3");
		pool.pfEnemy4 = Load("Enemy 4");
		pool.pfEnemy5 = Load("Enemy 5");
		pool.pfSwordTrapSmall = Load("Sword Trap Small");
		pool.pfSwordTrapBig = Load("Sword Trap Big");
		pool.pfJavelin = Load("Javelin");
		pool.highGround1 = Load("High Ground 1");
		pool.highGround2 = Load("High Ground 2");
		pool.highGround3 = Load("High Ground 3");
		pool.goldObject = Load("Gold");
		pool.fxGoldObject = Load("Fx Gold");
	}

	/// <summary>A prefab the scenes reference (an asset, not a live object).</summary>
	public static GameObject Load(string name)
	{
		return Resources.Load<GameObject>(Host + name);
	}

	static CloneStore Store(string name)
	{
		CloneStore store = ScriptableObject.CreateInstance<CloneStore>();
		store.name = name;
		store.listCloneTransform = new List<Transform>();
		return store;
	}

	// ------------------------------------------------------------------ hero

	/// <summary>
	/// The hero: a body that falls and runs (feet for landing, a box that takes the hits and picks
	/// up items), the "Model" with the Animator and the clips' events, the weapon's hit box that the
	/// attack clips switch on, and the base attack.
	/// </summary>
	static GameObject Hero(int id)
	{
		GameObject root = Go(string.Format("Stickman {0}", id));
		root.layer = PlayerLayer;
		// Dropped from above the screen: it lands after the generator's first look for it (1 s).
		root.transform.position = new Vector3(0f, 8f, 0f);

		// The feet stand below every trigger on the road, so the body's box alone meets a trap, a
		// monster's attack zone or an item, once; both are solid, so neither strikes a monster.
		Add<Rigidbody2D>(root);
		CircleCollider2D feet = Add<CircleCollider2D>(root);
		feet.radius = 0.05f;
		feet.offset = new Vector2(0f, 0.05f);
		BoxCollider2D box = Add<BoxCollider2D>(root);
		box.size = new Vector2(0.8f, 1.4f);
		box.offset = new Vector2(0f, 0.8f);

		PlayerMovement movement = Add<PlayerMovement>(root);
		StickmanController stickman = Add<StickmanController>(root);
		PlayerInput input = Add<PlayerInput>(root);
		PlayerHealth health = Add<PlayerHealth>(root);
		PlayerScoreManager score = Add<PlayerScoreManager>(root);
		PlayerGoldManager gold = Add<PlayerGoldManager>(root);

		GameObject model = Go("Model", root);
		Animator anim = Add<Animator>(model);
		StickmanEventReceiver receiver = Add<StickmanEventReceiver>(model);
		GameObject weaponGo = Go("Weapon", model);
		weaponGo.layer = PlayerLayer;
		// The swing reaches ahead at a monster's chest, above the blades on the road.
		BoxCollider2D weapon = Add<BoxCollider2D>(weaponGo);
		weapon.isTrigger = true;
		weapon.size = new Vector2(2.2f, 0.7f);
		weapon.offset = new Vector2(1.4f, 1.15f);
		weaponGo.SetActive(false);
		receiver.stickmanController = stickman;
		receiver.weapon = weapon;
		foreach (string attack in new string[] { "Atk1", "Atk2", "JumpAtk1", "JumpAtk2" })
		{
			anim.AddEvent(attack, 0.05f, "WeaponOn");
			anim.AddEvent(attack, 0.2f, "WeaponOff");
			anim.AddEvent(attack, 0.3f, "FinishAttackAnimation");
		}
		anim.AddEvent("Reborn", 0.5f, "ExploseOnReborn");
		anim.AddEvent("Reborn", 1f, "MoveOnReborn");

		Build.Set(movement, "whatAreSurface", (LayerMask)((1 << GroundLayer) | (1 << HighGroundLayer)));
		Build.Set(movement, "whatIsHighGround", (LayerMask)(1 << HighGroundLayer));
		Build.Set(movement, "whatIsGround", (LayerMask)(1 << GroundLayer));
		// The speed a revive restores (MoveOnReborn); the stage's speed-up sets it again.
		movement.runSpeed = 7f;
		movement.jumpForce = new Vector2(0f, 400f);
		movement.jumpForce2 = new Vector2(0f, 380f);
		GameObject upper = Go("Upper Ray Point", root);
		upper.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		Build.Set(movement, "upperRayPoint", upper.transform);
		Build.Set(movement, "lowerRayPoint", Go("Lower Ray Point", root).transform);
		movement.doubleJumpFx = Add<ParticleSystem>(Go("Double Jump Fx", root));

		stickman.normalGravity = 3f;
		stickman.rebornEffect = Go("Reborn Effect", root, false);
		GameObject explose = Go("Explose Reborn Effect", root);
		explose.layer = PlayerWeaponLayer;
		Add<ParticleSystem>(explose);
		stickman.exploseRebornEffect = Add<CircleCollider2D>(explose);
		stickman.exploseRebornEffect.isTrigger = true;
		stickman.exploseRebornEffect.radius = 0f;
		stickman.exploseRebornEffect.offset = new Vector2(0f, 0.8f);
		stickman.exploseRebornEffect.enabled = false;

		health.heroIcon = Icon(string.Format("Hero {0} Icon", id));
		health.mainCharacterData = MainCharacterData.Instance;
		health.box2D = box;
		score.mainCharacterData = MainCharacterData.Instance;
		gold.mainCharacterData = MainCharacterData.Instance;
		gold.fxGoldStore = FxGoldStore;
		gold.fxGetItem = Add<ParticleSystem>(Go("Fx Get Item", root));
		gold.magnetEffect = Go("Magnet Effect", root, false);

		GameObject attackGo = Go("Base Attack", root);
		PlayerBaseAttack baseAttack = Add<PlayerBaseAttack>(attackGo);
		Build.Set(baseAttack, "skillNumber", 0);
		baseAttack.playerInput = input;
		baseAttack.stickmanController = stickman;
		SkillPrefabs.AddHeroSkills(root, id);

		Defaults(root);
		return root;
	}

	// ------------------------------------------------------------------ pet

	/// <summary>
	/// A pet following the hero; kept inactive until PlayerPetController wakes it on START, once the
	/// hero exists.
	/// </summary>
	static GameObject Pet(int id)
	{
		GameObject root = Go(string.Format("Pref Pet {0}", id), null, false);
		CompanionController companion = Add<CompanionController>(root);
		companion.isFlyingPet = id % 2 == 1;
		companion.speed = 2f;
		companion.offsetSpeed = 1f;
		companion.offsetWayPoint = new Vector2(-1.5f, 1.5f);
		companion.yGround = RoadTop;
		SkillPrefabs.AddPetSkill(root, id);
		Defaults(root);
		return root;
	}

	// ------------------------------------------------------------------ pooled prefabs (inactive, as pools want them)

	/// <summary>
	/// A one-way platform, its top at its pivot: a solid box that HighGround switches on only while
	/// the hero is above, and a thin trigger along its top, always on, that the swipe's ray finds
	/// (the swipe sets the hero 0.6 above it, high enough for HighGround to switch the box on).
	/// </summary>
	static GameObject HighGroundPrefab(int kind)
	{
		GameObject root = Go("High Ground " + kind, null, false);
		root.layer = HighGroundLayer;
		HighGround highGround = Add<HighGround>(root);
		BoxCollider2D box = Add<BoxCollider2D>(root);
		box.size = new Vector2(HighGroundWidth[kind - 1], 0.4f);
		box.offset = new Vector2(0f, -0.2f);
		GameObject surface = Go("Surface", root);
		surface.layer = HighGroundLayer;
		BoxCollider2D trigger = Add<BoxCollider2D>(surface);
		trigger.isTrigger = true;
		trigger.size = new Vector2(box.size.x, 0.1f);
		trigger.offset = new Vector2(0f, -0.05f);
		Build.Set(highGround, "trans", root.transform);
		Build.Set(highGround, "box2D", box);
		Build.Set(highGround, "outScreen", 15f);
		Defaults(root);
		return root;
	}

	/// <summary>
	/// An enemy: its body (a solid box, so only the hero's weapon, a trigger, strikes it) dies on a
	/// strike for its score; its attack zone (a trigger the hero's body enters) starts the attack
	/// clip, whose event deals the damage; the death clips return it to the pool.
	/// </summary>
	static GameObject Enemy(int id)
	{
		GameObject root = Go("Enemy " + id, null, false);
		root.layer = EnemyLayer;
		Animator anim = Add<Animator>(root);
		EnemyController enemy = Add<EnemyController>(root);
		AnimationEventTrigger events = Add<AnimationEventTrigger>(root);
		EnemyAttacker attacker = Add<EnemyAttacker>(root);
		BonusStuffGameplay bonus = Add<BonusStuffGameplay>(root);
		Add<OnActivitiveChange>(root);
		Defaults(root);

		anim.AddEvent("Atk", 0.25f, "InvokeDamageEvent");
		anim.AddEvent("Die 1", 0.6f, "DisableObject");
		anim.AddEvent("Die 2", 0.6f, "DisableObject");
		anim.AddEvent("Die 3", 0.6f, "DisableObject");

		Build.Set(enemy, "anim", anim);
		Build.Set(enemy, "trans", root.transform);
		enemy.bloodEffect = Go("Blood Effect", root, false);
		enemy.hardBloodEffect = Go("Hard Blood Effect", root, false);
		enemy.ueEnemyDie = new UnityEvent[] { Event(bonus.PlusAllBonus, enemy.MakeBloodEffect) };
		events.makeDamageEvents = new List<UnityEvent> { Event(attacker.MakeDamage) };

		BonusUnit unit = new BonusUnit();
		unit.bonusThing = BonusStuff.BONUS;
		unit.bonusValue = 100 * id;
		bonus.listBonusThings = new List<BonusUnit> { unit };

		// The body comes first: a swing that meets body and zone at once kills before an attack starts.
		Contact(root, "Hurt Box", false, new Vector2(0.8f, 1.5f), new Vector2(0f, 0.9f), enemy.Die);
		Contact(root, "Attack Zone", true, new Vector2(0.8f, 1.5f), new Vector2(0f, 0.9f), enemy.Attack);
		root.transform.Find("Attack Zone").gameObject.layer = EnemyAttackLayer;
		return root;
	}

	/// <summary>A blade on the road (or, flipped, under a platform) that hurts the hero's body.</summary>
	static GameObject SwordTrap(string name, Vector2 size)
	{
		GameObject root = Go(name, null, false);
		root.layer = EnemyAttackLayer;
		EnemyAttacker attacker = Add<EnemyAttacker>(root);
		PassScreen(root, true);
		Contact(root, null, true, size, new Vector2(0f, 0.15f + size.y / 2f), attacker.MakeDamage);
		return root;
	}

	/// <summary>A javelin flying left at the hero; it hurts once and is gone.</summary>
	static GameObject Javelin()
	{
		GameObject root = Go("Javelin", null, false);
		root.layer = EnemyAttackLayer;
		EnemyAttacker attacker = Add<EnemyAttacker>(root);
		MoveRotation move = Add<MoveRotation>(root);
		move.moveSpeed = 10f;
		move.moveRotation = Vector3.left;
		PassScreen(root, true);
		Contact(root, null, true, new Vector2(1.5f, 0.2f), Vector2.zero, attacker.MakeDamage, SetActive(root, root, false, 0f).Call);
		return root;
	}

	/// <summary>
	/// A coin: picked up on contact, or pulled in by the magnet (GoldItem, subscribed while the coin
	/// is out); back to the pool once behind the camera.
	/// </summary>
	static GameObject Gold()
	{
		GameObject root = Go("Gold", null, false);
		root.layer = ItemLayer;
		GameplayItem item = Add<GameplayItem>(root);
		item.gameplayItem = EGameplayItem.GOLD;
		item.bonusValue = 1f;
		GoldItem goldItem = Add<GoldItem>(root);
		goldItem.enabled = false;
		OnActivitiveChange activitive = Add<OnActivitiveChange>(root);
		Defaults(root);
		Build.Set(activitive, "onEnableEvent", new UnityEvent[] { Event(goldItem.OnObjectEnabled) });
		Build.Set(activitive, "onDisableEvent", new UnityEvent[] { Event(goldItem.OnObjectDisabled) });
		PassScreen(root, true);
		Contact(root, null, true, new Vector2(0.6f, 0.6f), Vector2.zero, item.InvokeGotItemEvent, SetActive(root, root, false, 0f).Call);
		return root;
	}

	/// <summary>The coin that flies to the counter when one is picked up; it is out for half a second.</summary>
	static GameObject FxGold()
	{
		GameObject root = Go("Fx Gold", null, false);
		Add<KeepGameObjectAlive>(root);
		OnEnableInvoker onEnable = Add<OnEnableInvoker>(root);
		onEnable.enableEvent = new UnityEvent[] { Event(SetActive(root, root, false, 0.5f).Call) };
		Defaults(root);
		return root;
	}

	/// <summary>A road item (power-up, stamina, health, pet material), picked up on contact.</summary>
	static void Item(string name, EGameplayItem kind, float value)
	{
		EngineHost.RegisterPrefab(Host + name, () =>
		{
			GameObject root = Go(name, null, false);
			root.layer = ItemLayer;
			GameplayItem item = Add<GameplayItem>(root);
			item.gameplayItem = kind;
			item.bonusValue = value;
			PassScreen(root, false);
			Contact(root, null, true, new Vector2(0.8f, 0.8f), Vector2.zero, item.InvokeGotItemEvent, SetActive(root, root, false, 0f).Call);
			return root;
		});
	}

	// ------------------------------------------------------------------ parts

	/// <summary>Back to the pool (inactive) once offScreen behind the camera.</summary>
	static void PassScreen(GameObject root, bool keepAlive)
	{
		DeactivateOnPassScreen pass = Add<DeactivateOnPassScreen>(root);
		pass.offScreen = 10f;
		pass.keepObjectAlive = keepAlive;
		pass.offScreenEvent = Event(SetActive(root, root, false, 0f).Call);
	}

	/// <summary>
	/// A collider whose OnInteractOther raises the given calls on contact (on root when name is null,
	/// else on a child).
	/// </summary>
	static void Contact(GameObject root, string name, bool trigger, Vector2 size, Vector2 offset, params UnityAction[] calls)
	{
		GameObject go = name == null ? root : Go(name, root);
		go.layer = root.layer;
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.isTrigger = trigger;
		box.size = size;
		box.offset = offset;
		OnInteractOther interact = Add<OnInteractOther>(go);
		Defaults(go);
		Build.Set(interact, "onInteractEvent", new UnityEvent[] { Event(calls) });
	}

	static SetActiveCall SetActive(GameObject host, GameObject target, bool value, float delay)
	{
		SetActiveCall call = Add<SetActiveCall>(host);
		call.target = target;
		call.value = value;
		call.delay = delay;
		return call;
	}

	/// <summary>A UnityEvent with the given listeners, as the Inspector lists them.</summary>
	public static UnityEvent Event(params UnityAction[] calls)
	{
		UnityEvent e = new UnityEvent();
		foreach (UnityAction call in calls)
			Listen(e, call);
		return e;
	}

	/// <summary>
	/// What Unity's deserialization gives every component of a hierarchy: empty UnityEvents, arrays
	/// and lists in the serialized fields left null.
	/// </summary>
	public static void Defaults(GameObject root)
	{
		foreach (MonoBehaviour mb in root.transform.GetComponentsInChildren<MonoBehaviour>(true))
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(mb) != null)
						continue;
					Type ft = f.FieldType;
					if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
						f.SetValue(mb, Activator.CreateInstance(ft));
					else if (ft.IsArray)
						f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(mb, Activator.CreateInstance(ft));
				}
			}
		}
	}
}

/// <summary>
/// Stands in for the hero model's clips: the events they call by name reach the StickmanController
/// on the parent, and the attack clips switch the weapon's hit box on and off.
/// </summary>
public class StickmanEventReceiver : MonoBehaviour
{
	public StickmanController stickmanController;
	public Collider2D weapon;

	void FinishAttackAnimation()
	{
		stickmanController.FinishAttackAnimation();
	}

	void ExploseOnReborn()
	{
		stickmanController.ExploseOnReborn();
	}

	void MoveOnReborn()
	{
		stickmanController.MoveOnReborn();
	}

	void WeaponOn()
	{
		weapon.gameObject.SetActive(true);
	}

	void WeaponOff()
	{
		weapon.gameObject.SetActive(false);
	}
}

/// <summary>
/// Stands in for a UnityEvent's persistent call GameObject.SetActive(bool) (optionally after a
/// delay): the listener is this component's Call, so Instantiate rebinds it to the copy.
/// </summary>
public class SetActiveCall : MonoBehaviour
{
	public GameObject target;
	public bool value;
	public float delay;

	public void Call()
	{
		if (delay > 0f)
			Invoke("Apply", delay);
		else
			Apply();
	}

	void Apply()
	{
		target.SetActive(value);
	}
}
