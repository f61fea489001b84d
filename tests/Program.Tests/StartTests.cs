/*
 * Starts the game through TestGame.Start, drives it with text commands (tap, key, toggle, wait,
 * quit, answer) and checks the menu canvases, the SoundManager settings and the player's assets.
 * Persistence is checked by running quit, then TestGame.Start(false), and reading the values again
 * from the fresh SoundManager.Instance and BinaryDataManager.Instance.
 */
using System.IO;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Returns an active loaded object of type T, or null when there is none, as Unity's
	/// FindObjectOfType does.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	static void Run(Commands game, params string[] lines)
	{
		foreach (string line in lines)
			game.Execute(line);
	}

	[Fact]
	public void MenuShowsNavigatesAndAsksBeforeQuitting()
	{
		Commands game = TestGame.Start();
		Run(game, "wait 0.5");
		CanvasMainMenu main = Find<CanvasMainMenu>();
		Assert.True(main.isShowing);
		Assert.False(Find<CanvasSetting>().isShowing);

		// Opening settings must both show that canvas and hide the main menu; each Animator's
		// Triggers list is where its show or hide trigger is seen.
		Run(game, "tap Canvas Main Menu/Button Setting", "wait 0.5");
		Assert.True(Find<CanvasSetting>().isShowing);
		Assert.Contains("Show Canvas", Find<CanvasSetting>().GetComponent<Animator>().Triggers);
		Assert.False(main.isShowing);
		Assert.Contains("Hide Canvas", main.GetComponent<Animator>().Triggers);

		Run(game, "key escape", "wait 0.5");
		Assert.True(main.isShowing);
		Assert.False(Find<CanvasSetting>().isShowing);

		// Escape on the main menu, with nothing open above it, raises the quit dialog, which is
		// seen in the output log.
		Run(game, "key escape", "wait 0.2");
		Assert.Contains("[Dialog] Quit", TestGame.Output.ToString());
		Assert.True(game.Execute("answer no"));
		Run(game, "key escape", "wait 0.2");
		// Declining makes Execute return true and lets the next escape open the dialog again;
		// confirming makes it return false and sets EngineHost.QuitRequested.
		Assert.False(game.Execute("answer yes"));
		Assert.True(EngineHost.QuitRequested);
		Assert.DoesNotContain("Exception", TestGame.Output.ToString());
	}

	[Fact]
	public void SettingsReachSoundManagerAndAreSavedOnQuit()
	{
		Commands game = TestGame.Start();
		Run(game, "tap Canvas Main Menu/Button Setting", "wait 0.5");
		SoundManager sound = SoundManager.Instance;
		Assert.Contains(sound.listMenuMusic, music => music.isPlaying);

		Run(game, "toggle Canvas Setting/Toggle Music off");
		Assert.False(sound.musicOn);
		Assert.DoesNotContain(sound.listMenuMusic, music => music.isPlaying);
		Run(game, "toggle Canvas Setting/Toggle Music on");
		Assert.Contains(sound.listMenuMusic, music => music.isPlaying);

		// The first refresh text is kept so the language switch shows up as a change; afterwards
		// the text must equal the localized string for the same key.
		Text refresh = Find<CanvasQuest>().refreshDailyQuest;
		string english = refresh.text;
		Run(game, "toggle Canvas Setting/Toggle Music off", "toggle Canvas Setting/Toggle Sound off",
			"toggle Canvas Setting/Toggle Vibrate off", "toggle Canvas Setting/Toggle Language off");
		Assert.False(sound.soundOn);
		Assert.False(sound.vibrateOn);
		Assert.Equal("VIE", sound.currentLanguage);
		Assert.NotEqual(english, refresh.text);
		Assert.Equal(sound.GetString("Refresh Daily Quest"), refresh.text);
		ImageLanguageSetter language = Find<ImageLanguageSetter>();
		Assert.Same(language.vieSprite, language.image.sprite);

		// Quitting writes the settings file as JSON, so the saved flags can be matched as raw
		// substrings.
		Run(game, "quit");
		string saved = File.ReadAllText(Path.Combine(TestGame.DataDir, "gameSettingData.dat"));
		Assert.Contains("\"musicOn\":false", saved);
		Assert.Contains("\"currentLanguage\":\"VIE\"", saved);

		TestGame.Start(false);
		sound = SoundManager.Instance;
		Assert.False(sound.musicOn || sound.soundOn || sound.vibrateOn);
		Assert.Equal("VIE", sound.currentLanguage);
		Assert.DoesNotContain(sound.listMenuMusic, music => music.isPlaying);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		Commands game = TestGame.Start();
		PlayerInGameAsset asset = BinaryDataManager.Instance.PlayerInGameAsset;
		// The expected totals follow from the taps below: Button Gold adds 1000, Button Stamina
		// adds 10, and Button Exchange 1 is expected to cost 4 stamina for one headstone material;
		// e.g. from 50 stamina, 56 is expected.
		int gold = asset.Gold + 1000;
		int stamina = asset.Stamina + 10 - 4;
		int headstone = asset.HeadstoneMaterial + 1;
		Run(game, "tap Canvas Main Menu/Button Shop", "wait 0.5", "tap Canvas Shop/Button Gold", "tap Canvas Shop/Button Stamina",
			"tap Canvas Shop/Button Back", "tap Canvas Main Menu/Button Pet", "wait 0.5",
			"tap Canvas Pet/Button Exchange 1", "quit");

		TestGame.Start(false);
		asset = BinaryDataManager.Instance.PlayerInGameAsset;
		Assert.Equal(gold, asset.Gold);
		Assert.Equal(stamina, asset.Stamina);
		Assert.Equal(headstone, asset.HeadstoneMaterial);
	}
}
