// Builders of the gameplay scene's stage objects: the bosses the stage data names, the swipe finish's trail, the portal's entrance and exit gates and the stage switching effect.
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static class StagePrefabs
{
	// The bosses by id: their attacks in turn (M melee, R range, F flash attack beside the hero,
	// T teleport), and whether they pick them at random.
	static readonly string[] BossAttacks = { "MR", "FRMR", "MRFR", "TMRFR", "MRFRTR" };

	// The states move the boss's pivot; its body sits this far from it, so the point where a dying
	// boss waits (3 right of the camera) puts the body in the middle of the screen, where the
	// finish's swipes cross it.
	static readonly Vector3 BodyOffset = new Vector3(-3.5f, 1f, 0f);

	/// <summary>
	/// Adds them to the scene being built: the bosses (in the lists of the generator and the state
	/// manager), the gates the generator places, the trail of the swipe attack, the switching effect.
	/// </summary>
	public static void Build(StuffGenerator stuff, GameStateManager gameStateManager, SwipeAttack swipeAttack, GameObject hud)
	{
		Image flash = Add<Image>(Go("Flash Screen", hud));
		flash.enabled = false;
		for (int id = 1; id <= BossAttacks.Length; id++)
		{
			BossController boss = Boss(id, hud, flash);
			stuff.listBoss.Add(boss.gameObject);
			gameStateManager.listBossController.Add(boss);
		}

		// The cover that whitens the screen while the stage changes.
		GameObject coverCanvas = Go("Canvas Screen Cover", null, false);
		GameObject cover = Go("Cover", coverCanvas);
		Add<RectTransform>(cover);
		Image screenCover = Add<Image>(cover);

		GameObject entrance = Gate("Entrance", GameState.COMEINPORTAL);
		Entrance jump = Add<Entrance>(entrance);
		jump.distanceToJump = 2f;
		jump.screenCover = screenCover;
		stuff.entrance = entrance.transform;
		stuff.exitGate = Gate("Exit Gate", GameState.COMEOUTPORTAL).transform;

		swipeAttack.trail = SwipeTrail(swipeAttack.gameObject, swipeAttack);
		SwitchingEffect();
	}

	/// <summary>
	/// A boss, waiting inactive until INVOKEBOSS: the pivot the states move, with the Animator and
	/// the clips' events; the body that takes the hero's hits; the blow of its melee and flash
	/// attacks and the bullet of its range attack, both hurting the hero; its health bar on the HUD.
	/// </summary>
	static BossController Boss(int id, GameObject hud, Image flash)
	{
		GameObject root = Go("Boss " + id, null, false);
		// First on the object: as it is switched on, the controller caches its parts (the Animator
		// is found only on an active object) before it appears.
		OnActivitiveChange onActive = Add<OnActivitiveChange>(root);
		Animator anim = Add<Animator>(root);
		BossController boss = Add<BossController>(root);
		BossHealth health = Add<BossHealth>(root);
		BossEventReceiver events = Add<BossEventReceiver>(root);
		Enemy5Bullet gun = Add<Enemy5Bullet>(root);
		Set(onActive, "onEnableEvent", new UnityEvent[] { GameplayPrefabs.Event(boss.CacheComponent) });

		GameObject body = Go("Body", root);
		body.layer = GameplayPrefabs.EnemyLayer;
		body.transform.localPosition = BodyOffset;
		BoxCollider2D box = Add<BoxCollider2D>(body);
		box.size = new Vector2(2f, 3f);
		box.enabled = false;
		Set(Add<OnInteractOther>(body), "onInteractEvent", new UnityEvent[] { GameplayPrefabs.Event(boss.GotHit) });

		// The blow sweeps low before the body, at the hero's legs (above his feet, below his blade).
		GameObject hitBox = Go("Hit Box", body, false);
		Harm(hitBox, new Vector2(1.6f, 0.45f), new Vector2(-1.8f, -0.475f));
		events.hitBox = hitBox;
		GameObject bullet = Go("Boss " + id + " Bullet", null, false);
		Harm(bullet, new Vector2(0.5f, 0.3f), Vector2.zero);
		gun.transBullet = bullet.transform;
		gun.speed = 2f;
		gun.offsetLocal = BodyOffset + new Vector3(0f, 0.5f, 0f);
		gun.offsetPlayerTarget = new Vector2(3.5f, 0.4f);
		gun.enabled = false;

		anim.AddEvent("Appear", 1f, "StartBattle");
		anim.AddEvent("Atk1", 0.3f, "HitBoxOn");
		anim.AddEvent("Atk1", 0.6f, "HitBoxOff");
		anim.AddEvent("FlashAtk", 0.2f, "HitBoxOn");
		anim.AddEvent("FlashAtk", 0.5f, "HitBoxOff");
		anim.AddEvent("Atk2", 0.3f, "LookAtPlayer");
		anim.AddEvent("Die", 0.5f, "ExplosionOnDie");
		anim.AddEvent("Die", 1.5f, "DisableObject");

		boss.bossID = id;
		boss.moveSpeed = new BossSpeed();
		boss.moveSpeed.appear = 6f;
		boss.moveSpeed.idle = 0.8f;
		boss.moveSpeed.accost = 30f;
		boss.idleXArea = new Vector2(5.5f, 8f);
		boss.idleYArea = new Vector2(-1f, 1.5f);
		boss.randomBehavior = id == BossAttacks.Length;
		boss.bossAttack = new List<BossAttack>();
		BossMeleeAttack melee = null;
		BossRangeAttack range = null;
		FlashAttack strike = null;
		FlashIdle teleport = null;
		foreach (char kind in BossAttacks[id - 1])
		{
			switch (kind)
			{
				case 'M':
					if (melee == null)
					{
						melee = Add<BossMeleeAttack>(root);
						melee.atkNumber = 1;
						melee.offsetMelee = new Vector2(-BodyOffset.x + 2f, 0f);
						melee.delayToTheNextAttack = new Vector2(2f, 3f);
					}
					boss.bossAttack.Add(melee);
					break;
				case 'R':
					if (range == null)
					{
						range = Add<BossRangeAttack>(root);
						range.atkNumber = 2;
						range.delayToTheNextAttack = new Vector2(3f, 4f);
					}
					boss.bossAttack.Add(range);
					break;
				case 'F':
					if (strike == null)
					{
						strike = Add<FlashAttack>(root);
						strike.box2D = box;
						strike.offsetMelee = new Vector2(-BodyOffset.x + 2f, 0f);
						strike.delayToTheNextAttack = new Vector2(2f, 3f);
					}
					boss.bossAttack.Add(strike);
					break;
				case 'T':
					if (teleport == null)
					{
						teleport = Add<FlashIdle>(root);
						teleport.box2D = box;
						teleport.delayToTheNextAttack = new Vector2(1.5f, 2.5f);
					}
					boss.bossAttack.Add(teleport);
					break;
			}
		}

		GameObject bar = Go("Boss " + id + " Health Bar", hud, false);
		health.healBarTrans = bar.transform;
		health.valueBar = Add<Image>(Go("Value Bar", bar));
		health.valueText = Label(bar, "Value Text");
		health.flashScreen = flash;
		health.offsetYPosition = 2.5f;
		health.box2D = box;
		Set(health, "maxHealthStage", new List<int> { 6, 8, 10, 12, 14 });
		health.ueEnemyDie = new UnityEvent[] { GameplayPrefabs.Event(boss.GonnaDieState) };
		health.listBlood = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			GameObject blood = Go("Blood " + i, body, false);
			SetActiveCall off = Add<SetActiveCall>(blood);
			off.target = blood;
			off.delay = 0.3f;
			Add<OnEnableInvoker>(blood).enableEvent = new UnityEvent[] { GameplayPrefabs.Event(off.Call) };
			health.listBlood.Add(blood);
		}
		return boss;
	}

	/// <summary>A trigger that hurts the hero once when he enters it, then is off.</summary>
	static void Harm(GameObject go, Vector2 size, Vector2 offset)
	{
		go.layer = GameplayPrefabs.EnemyAttackLayer;
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.isTrigger = true;
		box.size = size;
		box.offset = offset;
		EnemyAttacker attacker = Add<EnemyAttacker>(go);
		Set(Add<OnInteractOther>(go), "onInteractEvent", new UnityEvent[] { GameplayPrefabs.Event(attacker.MakeDamage, () => go.SetActive(false)) });
	}

	/// <summary>
	/// A gate on the road after the last boss: the hero passing through it raises the state, once
	/// each time the generator places it; it is gone once behind the camera.
	/// </summary>
	static GameObject Gate(string name, GameState state)
	{
		GameObject root = Go(name, null, false);
		GameStateInvoker invoker = Add<GameStateInvoker>(root);
		GameObject portal = Go("Portal", root);
		BoxCollider2D box = Add<BoxCollider2D>(portal);
		box.isTrigger = true;
		box.size = new Vector2(1f, 3f);
		box.offset = new Vector2(0f, 0.6f);
		Set(Add<OnInteractOther>(portal), "onInteractEvent", new UnityEvent[] { GameplayPrefabs.Event(() => invoker.InvokeGameState((int)state), () => portal.SetActive(false)) });
		Add<OnEnableInvoker>(root).enableEvent = new UnityEvent[] { GameplayPrefabs.Event(() => portal.SetActive(true)) };
		DeactivateOnPassScreen pass = Add<DeactivateOnPassScreen>(root);
		pass.offScreen = 15f;
		pass.offScreenEvent = GameplayPrefabs.Event(() => root.SetActive(false));
		return root;
	}

	/// <summary>The finger's trail in the swipe finish: leaving the boss it hits it for the combo.</summary>
	static Transform SwipeTrail(GameObject parent, SwipeAttack swipeAttack)
	{
		GameObject trail = Go("Trail", parent, false);
		Add<TrailRenderer>(trail);
		Add<Rigidbody2D>(trail).isKinematic = true;
		BoxCollider2D box = Add<BoxCollider2D>(trail);
		box.isTrigger = true;
		box.size = new Vector2(0.5f, 0.5f);
		TrailSwipeAttack stroke = Add<TrailSwipeAttack>(trail);
		stroke.onTriggerExitEvent = new UnityEvent[] { GameplayPrefabs.Event(swipeAttack.Hit) };
		Add<SwipeTrailFade>(trail);
		trail.transform.position = SwipeTrailFade.Gone;
		return trail.transform;
	}

	/// <summary>
	/// The effect camera of the portal: two flickering backs, lights running by, and the UI camera
	/// it switches off while the stage changes.
	/// </summary>
	static void SwitchingEffect()
	{
		GameObject go = Go("Switching Stage Effect");
		Add<Camera>(go).enabled = false;
		SwitchingStageEffect effect = Add<SwitchingStageEffect>(go);
		effect.back1Trans = Add<SpriteRenderer>(Go("Back 1", go, false)).transform;
		effect.back2Trans = Add<SpriteRenderer>(Go("Back 2", go, false)).transform;
		effect.switchingTime = 0.1f;
		effect.listLight = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			GameObject light = Go("Light " + i, go, false);
			PortalLight move = Add<PortalLight>(light);
			move.moveSpeed = 20f;
			move.moveRotation = Vector3.left;
			move.offsetScreen = 10f;
			effect.listLight.Add(light);
		}
		effect.camUI = Add<Camera>(Go("UI Camera", go));
	}
}

/// <summary>
/// Stands in for the boss's attack clips: the blow of the melee and flash attacks is out while
/// they strike.
/// </summary>
public class BossEventReceiver : MonoBehaviour
{
	public GameObject hitBox;

	void HitBoxOn()
	{
		hitBox.SetActive(true);
	}

	void HitBoxOff()
	{
		hitBox.SetActive(false);
	}
}

/// <summary>
/// Stands in for the trail's fading: a stroke the swipe drew is gone a moment later, so the next
/// swipe draws a new one.
/// </summary>
public class SwipeTrailFade : MonoBehaviour
{
	public static readonly Vector3 Gone = new Vector3(0f, -100f, 0f);
	public float time = 0.1f;
	float shown;

	void LateUpdate()
	{
		if (transform.position == Gone)
			return;
		shown += Time.deltaTime;
		if (shown >= time)
		{
			transform.position = Gone;
			shown = 0f;
		}
	}
}
