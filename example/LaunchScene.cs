// Builder of build index 0, the launch scene: the managers that persist through every scene.
using UnityEngine;
using static Build;

public static class LaunchScene
{
	/// <summary>
	/// The sound manager is built first and its object `go` is reused as the parent for all its
	/// audio source lists. The counts fix how many sources each channel gets: 8 for the UI and
	/// player effects, 2 for music, 2 or 3 for enemy, boss and coin effects, 5 for multi-kill, and
	/// one each for story music and items.
	/// </summary>
	public static void Build()
	{
		Add<BinaryDataManager>(Go("Binary Data Manager"));
		GameObject go = Go("Sound Manager");
		SoundManager sound = Add<SoundManager>(go);
		sound.storyMusic = Add<AudioSource>(Go("Story Music", go));
		sound.listMenuMusic = Many<AudioSource>(go, "Menu Music", 2);
		sound.listGameplayMusic = Many<AudioSource>(go, "Gameplay Music", 2);
		sound.asSFXUI = Many<AudioSource>(go, "SFX UI", 8);
		sound.asSFXPlayer = Many<AudioSource>(go, "SFX Player", 8);
		sound.asSFXEnemy = Many<AudioSource>(go, "SFX Enemy", 2);
		sound.asSFXBoss1 = Many<AudioSource>(go, "SFX Boss 1", 3);
		sound.asSFXBoss2 = Many<AudioSource>(go, "SFX Boss 2", 3);
		sound.asSFXBoss3 = Many<AudioSource>(go, "SFX Boss 3", 3);
		sound.asSFXMultiKill = Many<AudioSource>(go, "SFX Multi Kill", 5);
		sound.asSFXCoin = Many<AudioSource>(go, "SFX Coin", 3);
		sound.asSFXItem = Add<AudioSource>(Go("SFX Item", go));

		Add<AnalyticsManager>(Go("Analytics Manager"));
		Add<NotificationManager>(Go("Notification Manager"));
		// Set assigns urlTimeServer on the new DailyQuestManager by name. The value is built at
		// run time from Game.WebApiPort, giving the loopback host on that port with the path
		// /v1/time.
		Set(Add<DailyQuestManager>(Go("Daily Quest Manager")), "urlTimeServer", "http://127.0.0.1:" + Game.WebApiPort + "/v1/time");
		Add<Gameplay.BackgroundManager>(Go("Background Manager"));
		// The pool object is created here and handed to GameplayPrefabs.AddPools, which fills it.
		GameplayPrefabs.AddPools(Go("Scriptable Pool Creater"));
	}
}
