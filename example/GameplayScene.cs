// Builder of build index 2, the gameplay scene: the run's managers, camera, road, HUD and control buttons, and the Save Me, result and pause screens.
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the gameplay scene's objects in code and fills their serialized fields as a scene file
/// would hold them. It shares the clone stores and prefabs that GameplayPrefabs.Register creates,
/// so Register must run first or every store field here is null.
/// </summary>
public static class GameplayScene
{
	public static void Build()
	{
		// Objects already alive, including those kept from earlier scenes. The closing loop skips
		// them, so Defaults reaches only the roots built here.
		HashSet<GameObject> before = new HashSet<GameObject>(EngineHost.AllObjects);

		// Created first: the scripts that wake after it read ComponentCacher.Instance.
		ComponentCacher cacher = Add<ComponentCacher>(Go("Component Cacher"));
		// These are the same store assets that AddPools hands to the launch scene's
		// ScriptablePoolCreater, so whatever that creater put in them is reachable through the
		// cacher.
		cacher.highGround1Store = GameplayPrefabs.HighGround1Store;
		cacher.highGround2Store = GameplayPrefabs.HighGround2Store;
		cacher.highGround3Store = GameplayPrefabs.HighGround3Store;
		cacher.swordTrapStore = GameplayPrefabs.SwordTrapStore;
		cacher.goldStore = GameplayPrefabs.GoldStore;
		cacher.javelinStore = GameplayPrefabs.JavelinStore;
		// EnemyStores holds exactly five stores, built by Register; index 0 is "Enemy 1 Store", so
		// enemyNStore takes EnemyStores[N - 1].
		cacher.enemy1Store = GameplayPrefabs.EnemyStores[0];
		cacher.enemy2Store = GameplayPrefabs.EnemyStores[1];
		cacher.enemy3Store = GameplayPrefabs.EnemyStores[2];
		cacher.enemy4Store = GameplayPrefabs.EnemyStores[3];
		cacher.enemy5Store = GameplayPrefabs.EnemyStores[4];

		// The camera follows the hero from START on.
		GameObject cameraGo = Go("Main Camera");
		cameraGo.tag = "MainCamera";
		// The camera sits 10 units back on z, in front of the road and the sprites at z 0.
		cameraGo.transform.position = new Vector3(0f, 0f, -10f);
		Add<Camera>(cameraGo);
		CamFollow camFollow = Add<CamFollow>(cameraGo);
		camFollow.enabled = false;
		// Set reaches private fields by name through reflection. If CamFollow's offsetX is
		// renamed, this does not fail to compile: Build throws MissingFieldException when the
		// scene loads.
		Set(camFollow, "offsetX", 5f);
		camFollow.strength = 10f;
		camFollow.durationShake = 0.3f;
		camFollow.vibrato = 10;

		// Javelin warnings sit at the right edge of the screen and fire from there.
		GameObject javelinGo = Go("Javelin Trigger", cameraGo);
		// As a child of the camera at z -10, the local z of 10 brings the trigger back to world z
		// 0. With no rotation or scale, the trigger starts at world (6, 0, 0).
		javelinGo.transform.localPosition = new Vector3(6f, 0f, 10f);
		JavelinTrigger javelinTrigger = Add<JavelinTrigger>(javelinGo);
		javelinTrigger.warningTime = 1f;
		javelinTrigger.cameraTrans = cameraGo.transform;
		javelinTrigger.javelinStore = GameplayPrefabs.JavelinStore;
		javelinTrigger.listJavelinWarning = new List<Transform>();
		// Three warnings, all inactive. Their list order is the index the trigger uses.
		for (int i = 0; i < 3; i++)
			javelinTrigger.listJavelinWarning.Add(Go("Warning " + i, javelinGo, false).transform);

		GameObject managerGo = Go("Game Manager");
		GameStateManager gameStateManager = Add<GameStateManager>(managerGo);
		gameStateManager.enabled = false;
		gameStateManager.listBossController = new List<BossController>();
		StageManager stageManager = Add<StageManager>(managerGo);
		// Resources.Load returns null when no asset exists at this path. The stage manager then
		// starts with no stage data.
		stageManager.stageData = Resources.Load<StageData>("Game Data/Offical Stage Data/Normal/Stage 1");

		GameObject stuffGo = Go("Stuff Generator");
		StuffGenerator stuff = Add<StuffGenerator>(stuffGo);
		GoldGenerator goldGenerator = Add<GoldGenerator>(stuffGo);
		stuff.highGround1Store = GameplayPrefabs.HighGround1Store;
		stuff.highGround2Store = GameplayPrefabs.HighGround2Store;
		stuff.highGround3Store = GameplayPrefabs.HighGround3Store;
		stuff.swordTrapStore = GameplayPrefabs.SwordTrapStore;
		stuff.enemy1Store = GameplayPrefabs.EnemyStores[0];
		stuff.enemy2Store = GameplayPrefabs.EnemyStores[1];
		stuff.enemy3Store = GameplayPrefabs.EnemyStores[2];
		stuff.enemy4Store = GameplayPrefabs.EnemyStores[3];
		stuff.enemy5Store = GameplayPrefabs.EnemyStores[4];
		Set(stuff, "minHeight", -1.5f);
		Set(stuff, "maxHeight", 2f);
		// The same widths (3, 5, 7) that HighGroundPrefab gives its boxes, so the generator's
		// spacing matches the colliders it places.
		stuff.hGround1Width = GameplayPrefabs.HighGroundWidth[0];
		stuff.hGround2Width = GameplayPrefabs.HighGroundWidth[1];
		stuff.hGround3Width = GameplayPrefabs.HighGroundWidth[2];
		// Each item must have been registered under "Host Prefabs/" by Item in
		// GameplayPrefabs.Register. Otherwise Load returns null and .transform throws while the
		// scene builds.
		stuff.pfDualGoldItem = GameplayPrefabs.Load("Dual Gold Item").transform;
		stuff.pfPlusHealthItem = GameplayPrefabs.Load("Plus Health Item").transform;
		stuff.pfStaminaItem = GameplayPrefabs.Load("Stamina Item").transform;
		stuff.pfMagnetItem = GameplayPrefabs.Load("Magnet Item").transform;
		stuff.pfPackGoldItem = GameplayPrefabs.Load("Pack Gold Item").transform;
		stuff.pfHeadstoneMaterial = GameplayPrefabs.Load("Headstone Material").transform;
		stuff.pfDogBoneMaterial = GameplayPrefabs.Load("Dog Bone Material").transform;
		stuff.pfHotDogMaterial = GameplayPrefabs.Load("Hot Dog Material").transform;
		stuff.pfFireTailMaterial = GameplayPrefabs.Load("Fire Tail Material").transform;
		stuff.pfIceStoneMaterial = GameplayPrefabs.Load("Ice Stone Material").transform;
		stuff.listBoss = new List<GameObject>();
		stuff.bossExplosionEffect = Add<ParticleSystem>(Go("Boss Explosion Effect", stuffGo));
		stuff.bossClearEffect = Go("Boss Clear Effect", stuffGo, false).transform;
		goldGenerator.goldStore = GameplayPrefabs.GoldStore;
		// Three patterns: six coins in a row at y 0 (x from 0 to 4), a seven-coin arc peaking at
		// 1.5, and two rows of five at y 0 and y 1.
		goldGenerator.listGameplayGoldData = new List<GroupOfGold> { Coins(Row(6, 0f)), Coins(Arc()), Coins(Row(5, 0f), Row(5, 1f)) };
		goldGenerator.listSwitchingStateGoldData = new List<GroupOfGold> { Coins(Row(20, 0f)) };
		// The lambdas capture stuff, so each generator reports back to this scene's StuffGenerator
		// with its own name string.
		goldGenerator.doneGenerateGold = GameplayPrefabs.Event(() => stuff.InvokeDoneGenerateClone("Gold"));
		javelinTrigger.doneGenerateClone = GameplayPrefabs.Event(() => stuff.InvokeDoneGenerateClone("Javelin Trap"));

		// The road: three grounds, each moving past the one ahead (its anchor) once behind the camera.
		Ground[] grounds = new Ground[3];
		// Each ground is 19 wide and starts 19 further right: x = 0, 19, 38. The box is 2 high
		// with offset -1, so its top edge lies exactly at RoadTop.
		for (int i = 0; i < grounds.Length; i++)
		{
			GameObject groundGo = Go("Ground " + i);
			groundGo.layer = GameplayPrefabs.GroundLayer;
			groundGo.transform.position = new Vector3(19f * i, GameplayPrefabs.RoadTop, 0f);
			BoxCollider2D box = Add<BoxCollider2D>(groundGo);
			box.size = new Vector2(19f, 2f);
			box.offset = new Vector2(0f, -1f);
			grounds[i] = Add<Ground>(groundGo);
			Set(grounds[i], "offsetX", 19f);
		}
		// Ground i anchors to ground i-1, wrapping round: 0 to 2, 1 to 0, 2 to 1. Adding the
		// length before the modulo keeps the index from going negative when i is 0.
		for (int i = 0; i < grounds.Length; i++)
			grounds[i].anchore = grounds[(i + grounds.Length - 1) % grounds.Length].transform;

		GameplayStatistics statistics = Add<GameplayStatistics>(Go("Gameplay Statistics"));

		GameObject textMeshGo = Go("Text Mesh Manager");
		TextMeshManager textMeshManager = Add<TextMeshManager>(textMeshGo);
		textMeshManager.listTextMesh = new List<TextMesh>();
		// Five inactive text meshes for the list, and two more kept apart for gold and stamina.
		for (int i = 0; i < 5; i++)
			textMeshManager.listTextMesh.Add(TextMeshObject("Text Mesh " + i, textMeshGo));
		Set(textMeshManager, "textMeshGold", TextMeshObject("Text Mesh Gold", textMeshGo));
		Set(textMeshManager, "textMeshStamina", TextMeshObject("Text Mesh Stamina", textMeshGo));

		Add<PlayerPetController>(Go("Player Pet Controller"));
		AdsManager ads = Add<AdsManager>(Go("Ads Manager"));

		gameStateManager.imageLoading = Img(Go("Canvas Loading"), "Image Loading");

		// The HUD the hero's scripts look up by path.
		GameObject hud = Go("Canvas Non GR");
		GameObject info = Go("Player Info", hud);
		Img(info, "Avatar");
		GameObject healthBarGo = Go("Health Bar", info);
		PlayerHealthBar healthBar = Add<PlayerHealthBar>(healthBarGo);
		healthBar.rectArrow = Add<RectTransform>(Go("Arrow", healthBarGo));
		healthBar.listSlotHealthUnit = new List<GameObject>();
		healthBar.listIconHealthUnit = new List<GameObject>();
		// Ten slots, each inactive with an inactive heart inside. Index i of both lists refers to
		// the same slot, so the two lists must stay the same length and order.
		for (int i = 0; i < 10; i++)
		{
			GameObject slot = Go("Slot " + i, healthBarGo, false);
			Img(slot, "Frame");
			healthBar.listSlotHealthUnit.Add(slot);
			GameObject icon = Go("Heart", slot, false);
			Add<Image>(icon);
			healthBar.listIconHealthUnit.Add(icon);
		}
		Label(Go("Image Point Icon", hud), "Text Point Archieved").text = "0";

		GameObject roadGo = Go("Mini Virtual Road", hud);
		Add<RectTransform>(roadGo).sizeDelta = new Vector2(300f, 20f);
		MiniVirtualRoad miniRoad = Add<MiniVirtualRoad>(roadGo);
		miniRoad.enabled = false;
		miniRoad.rectTransform = Add<RectTransform>(Go("Marker", roadGo));

		GameObject durationGo = Go("Duration Skill Manager", hud);
		DurationSkillManager durationSkillManager = Add<DurationSkillManager>(durationGo);
		durationSkillManager.listIconDuration = new List<IconDurationShow>();
		// The order of this array is the order of listIconDuration. Each icon also carries its
		// item kind.
		EGameplayItem[] slots = { EGameplayItem.CHARACTERSKILL, EGameplayItem.MAGNET, EGameplayItem.DUALSCORE, EGameplayItem.DUALGOLD };
		for (int i = 0; i < slots.Length; i++)
		{
			IconDurationShow show = new IconDurationShow();
			GameObject iconGo = Go("Icon " + slots[i], durationGo, false);
			show.skillIcon = Add<Image>(iconGo);
			show.durationCover = Img(iconGo, "Cover");
			show.eGameplayItem = slots[i];
			durationSkillManager.listIconDuration.Add(show);
		}

		GameObject multiKillGo = Go("Multi Kill Counter", hud);
		MultiKillCounter multiKill = Add<MultiKillCounter>(multiKillGo);
		multiKill.delayCount = 1f;
		multiKill.multiKillBonus = Go("Multi Kill Bonus", multiKillGo, false);
		multiKill.textBonus = Label(multiKill.multiKillBonus, "Text Bonus");
		multiKill.listMultiKillImage = new List<MultiKillCounter.SMultiKill>();
		multiKill.listMultiKillScreen = new List<MultiKillScreen>();
		// Five images, named "Multi Kill 2" to "Multi Kill 6". List index 0 holds "Multi Kill 2",
		// so the index equals the name's number minus 2. Image and screen lists share that index.
		for (int i = 2; i <= 6; i++)
		{
			Image image = Img(multiKillGo, "Multi Kill " + i);
			image.enabled = false;
			MultiKillCounter.SMultiKill entry = new MultiKillCounter.SMultiKill();
			entry.imageMultiKill = image;
			entry.rectTrans = image.rectTransform;
			multiKill.listMultiKillImage.Add(entry);
			multiKill.listMultiKillScreen.Add(Add<MultiKillScreen>(image.gameObject));
		}

		GameObject swipeGo = Go("Swipe Attack", hud);
		SwipeAttack swipeAttack = Add<SwipeAttack>(swipeGo);
		// The combo count shows while the finish's swipes go on.
		swipeAttack.swipeText = Label(swipeGo, "Swipe Text");
		swipeAttack.swipeText.gameObject.SetActive(false);
		swipeAttack.demoHand = Go("Demo Hand", swipeGo, false).transform;
		swipeAttack.multiKillCounter = multiKill;
		gameStateManager.swipeAttack = swipeAttack;

		Image blood = Img(hud, "Blood Screen");
		blood.enabled = false;
		BloodScreen bloodScreen = Add<BloodScreen>(blood.gameObject);
		bloodScreen.splashDuration = 0.5f;

		// The control canvas: the buttons PlayerInput finds by path, each with the cooldown image,
		// lock image and countdown text the skills show.
		GameObject controller = Go("Canvas Controller");
		CanvasController canvasController = Add<CanvasController>(controller);
		Add<Animator>(controller);
		Add<GraphicRaycaster>(controller);
		GameObject jump = Img(controller, "Button Jump").gameObject;
		Add<EventTrigger>(jump);
		// Index 0 is the attack button and indices 1 to 3 the skill buttons. The four lists stay
		// parallel by that index when handed to the cacher.
		List<Image> imgSkill = new List<Image>(), imgCooldown = new List<Image>(), imgLock = new List<Image>();
		List<Text> txtCooldown = new List<Text>();
		for (int i = 0; i < 4; i++)
		{
			Image button = Img(controller, i == 0 ? "Button Attack" : "Button Skill " + i);
			Add<EventTrigger>(button.gameObject);
			imgSkill.Add(button);
			// Hidden until another skill is in use.
			imgLock.Add(Img(button.gameObject, "Image Lock"));
			imgLock[i].enabled = false;
			Image cooldown = Img(button.gameObject, "Image Cooldown");
			// A fill of 0 starts each button with no cooldown showing.
			cooldown.fillAmount = 0f;
			imgCooldown.Add(cooldown);
			txtCooldown.Add(Label(button.gameObject, "Text Cooldown"));
		}
		// The cacher's private list fields are reached by name, so a rename there makes Build
		// throw MissingFieldException.
		Set(cacher, "listImgSkill", imgSkill);
		Set(cacher, "listImgCDSkill", imgCooldown);
		Set(cacher, "listImgLockSkill", imgLock);
		Set(cacher, "listTxtCDSkill", txtCooldown);

		// Power-ups bought in the menu: their buttons show when PowerUpManager finds them bought.
		GameObject powerUpGo = Go("Power Up Manager");
		PowerUpManager powerUps = Add<PowerUpManager>(powerUpGo);
		ActivePowerUpMagnet magnet = Add<ActivePowerUpMagnet>(Go("Active Magnet", powerUpGo));
		ActivePowerUpDoubleGold doubleGold = Add<ActivePowerUpDoubleGold>(Go("Active Double Gold", powerUpGo));
		GameObject jetpackGo = Go("Active Jetpack", powerUpGo);
		ActivePowerUpJetpack jetpack = Add<ActivePowerUpJetpack>(jetpackGo);
		Add<AudioSource>(jetpackGo);
		jetpack.jetpackEffect = Go("Jetpack Effect", jetpackGo, false).transform;
		jetpack.speedFactor = 2f;
		GameObject magnetButton = Btn(controller, "Button Magnet", magnet.Activate);
		magnetButton.SetActive(false);
		GameObject doubleGoldButton = Btn(controller, "Button Double Gold", doubleGold.Activate);
		doubleGoldButton.SetActive(false);
		PowerUp(magnet, EPowerUp.MAGNET, durationSkillManager, magnetButton, "magnetButton");
		PowerUp(doubleGold, EPowerUp.DOUBLEGOLD, durationSkillManager, doubleGoldButton, "doubleGoldButton");
		// The jetpack gets no button, so PowerUp returns before setting imageCooldown or a button
		// field. Those fields stay as Add left them.
		PowerUp(jetpack, EPowerUp.JETPACK, durationSkillManager, null, null);
		powerUps.activePowerUpMagnet = magnet;
		powerUps.activePowerUpDoubleGold = doubleGold;
		powerUps.activePowerUpJetPack = jetpack;
		Set(powerUps, "buttonMagnet", magnetButton);
		Set(powerUps, "buttonDoubleGold", doubleGoldButton);

		// Save Me: its hide clip ends by calling OnFinishHidingCanvas, then switches the canvas off.
		GameObject saveMeGo = Go("Canvas Save Me", null, false);
		CanvasSaveMe saveMe = Add<CanvasSaveMe>(saveMeGo);
		Animator saveMeAnim = Add<Animator>(saveMeGo);
		saveMeAnim.AddEvent("Hide Canvas", 0.3f, "OnFinishHidingCanvas");
		saveMeAnim.AddEvent("Hide Canvas", 0.35f, "DisableObject");
		Add<OnActivitiveChange>(saveMeGo);
		saveMe.thisCanvas = EGameplayCanvas.SAVEME;
		saveMe.textCountDown = Label(saveMeGo, "Text Count Down");
		saveMe.textGold = Label(saveMeGo, "Text Gold");
		saveMe.textDistanceRun = Label(saveMeGo, "Text Distance Run");
		// Both buttons call UseSaveMe: false for paying in gold, true for the video.
		GameObject goldButton = Btn(saveMeGo, "Button Gold", () => saveMe.UseSaveMe(false));
		saveMe.textRebornCost = Label(goldButton, "Text Reborn Cost");
		GameObject videoButton = Btn(saveMeGo, "Button Video", () => saveMe.UseSaveMe(true));
		Set(saveMe, "imgVideoSaveMe", videoButton.GetComponent<Image>());
		Set(saveMe, "blockVideoSaveMe", Go("Block Video", videoButton, false));
		Btn(saveMeGo, "Button No Thanks", saveMe.EndRun);

		// The result screen; the game-over interstitial and the run's analytics go out as it shows.
		GameObject loseGo = Go("Canvas Lose", null, false);
		CanvasLose lose = Add<CanvasLose>(loseGo);
		Add<Animator>(loseGo);
		lose.thisCanvas = EGameplayCanvas.LOSE;
		lose.textTotalPoint = Label(loseGo, "Text Total Point");
		lose.textPointBonus = Label(loseGo, "Text Point Bonus");
		lose.textGold = Label(loseGo, "Text Gold");
		lose.textDistance = Label(loseGo, "Text Distance");
		GameObject detail = Go("Score Detail", loseGo);
		lose.textBaseScore = Label(detail, "Text Base Score");
		lose.textTotalScore = Label(detail, "Text Total Score");
		lose.listSourceScoreBonusUI = new List<CanvasLose.SSourceScoreBonusUI>();
		for (int i = 0; i < 4; i++)
		{
			CanvasLose.SSourceScoreBonusUI row = new CanvasLose.SSourceScoreBonusUI();
			row.slot = Go("Bonus " + i, detail, false);
			row.textSource = Label(row.slot, "Text Source");
			row.scoreBonus = Label(row.slot, "Text Score Bonus");
			lose.listSourceScoreBonusUI.Add(row);
		}
		lose.iconHighScore = Go("Icon High Score", loseGo, false);
		lose.rectBlackLine = Add<RectTransform>(Go("Black Line", loseGo));
		lose.imageHero = Img(loseGo, "Image Hero");
		Btn(loseGo, "Button Finish", lose.FinishGame);
		OnEnableInvoker loseShown = Add<OnEnableInvoker>(loseGo);
		// Event adds the three listeners in this order, and the UnityEvent calls them in that
		// order each time the canvas is enabled.
		loseShown.enableEvent = new UnityEngine.Events.UnityEvent[] { GameplayPrefabs.Event(ads.Gameover, gameStateManager.SendPlayTime, statistics.SendDistanceRun) };

		GameObject pauseGo = Go("Canvas Pause", null, false);
		CanvasPause pause = Add<CanvasPause>(pauseGo);
		Add<Animator>(pauseGo);
		pause.thisCanvas = EGameplayCanvas.PAUSE;
		GameObject panel = Go("Panel", pauseGo);
		Label(panel, "Current Distance");
		Btn(panel, "Button Resume", pause.Resume);
		Btn(panel, "Button Home", pause.Home);
		Btn(controller, "Button Pause", pause.Pause);

		// The canvases CanvasController switches between: Save Me, result and pause.
		canvasController.listCanvas = new List<GameplayCanvas> { saveMe, lose, pause };

		// The cacher gets its remaining references only here, after every one of them has been
		// built.
		Set(cacher, "gameStateManager", gameStateManager);
		Set(cacher, "gameplayStatistics", statistics);
		Set(cacher, "stuffGenerater", stuff);
		Set(cacher, "stageManager", stageManager);
		Set(cacher, "canvasController", canvasController);
		Set(cacher, "durationSkillManager", durationSkillManager);
		Set(cacher, "textMeshManager", textMeshManager);
		Set(cacher, "cameraTrans", cameraGo.transform);
		Set(cacher, "camFollow", camFollow);

		// The bosses, the gates after them, the finish's trail and the stage switching effect.
		StagePrefabs.Build(stuff, gameStateManager, swipeAttack, hud);

		// Only roots are passed to Defaults, because it walks each hierarchy, inactive children
		// included. Roots in the snapshot are left untouched.
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go.transform.parent == null && !before.Contains(go))
				GameplayPrefabs.Defaults(go);
		}
	}

	/// <summary>
	/// Sets the kind, a placeholder icon and the duration manager. Only when a button is given does
	/// it add an "Image Cooldown" child to that button and store both in the power-up's fields
	/// named by buttonField.
	/// </summary>
	static void PowerUp(ActivePowerUp powerUp, EPowerUp kind, DurationSkillManager durationSkillManager, GameObject button, string buttonField)
	{
		powerUp.ePowerUp = kind;
		powerUp.skillIcon = Icon("Power Up " + kind);
		Set(powerUp, "durationSkillManager", durationSkillManager);
		if (button == null)
			return;
		Set(powerUp, "imageCooldown", Img(button, "Image Cooldown"));
		Set(powerUp, buttonField, button);
	}

	/// <summary>
	/// An Image on a new active child of parent.
	/// </summary>
	static Image Img(GameObject parent, string name)
	{
		return Add<Image>(Go(name, parent));
	}

	/// <summary>
	/// An inactive child with a MeshRenderer and a TextMesh.
	/// </summary>
	static TextMesh TextMeshObject(string name, GameObject parent)
	{
		GameObject go = Go(name, parent, false);
		Add<MeshRenderer>(go);
		return Add<TextMesh>(go);
	}

	/// <summary>
	/// Coins 0.8 apart from x 0 at height y. For example, a count of 5 gives x = 0, 0.8, 1.6, 2.4
	/// and 3.2.
	/// </summary>
	static List<Vector3> Row(int count, float y)
	{
		List<Vector3> list = new List<Vector3>();
		for (int i = 0; i < count; i++)
			list.Add(new Vector3(i * 0.8f, y, 0f));
		return list;
	}

	/// <summary>
	/// y = 1.5 - |i - 3| * 0.5. For i from 0 to 6 this gives 0, 0.5, 1, 1.5, 1, 0.5 and 0: a
	/// symmetric hump over x from 0 to 4.8.
	/// </summary>
	static List<Vector3> Arc()
	{
		List<Vector3> list = new List<Vector3>();
		for (int i = 0; i < 7; i++)
			list.Add(new Vector3(i * 0.8f, 1.5f - Mathf.Abs(i - 3) * 0.5f, 0f));
		return list;
	}

	/// <summary>
	/// Joins the parts, in order, into one coin list. The group is created at run time with
	/// CreateInstance rather than loaded as an asset.
	/// </summary>
	static GroupOfGold Coins(params List<Vector3>[] parts)
	{
		GroupOfGold group = ScriptableObject.CreateInstance<GroupOfGold>();
		List<Vector3> positions = new List<Vector3>();
		foreach (List<Vector3> part in parts)
			positions.AddRange(part);
		group.ListGoldPosition = positions;
		return group;
	}
}
