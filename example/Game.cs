// The host's part of the engine: registers the scene and prefab builders, then starts as Unity does.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
	public static void Register()
	{
		EngineHost.RegisterScene(0, LaunchScene.Build);
		EngineHost.RegisterScene(1, MenuScene.Build);
		EngineHost.RegisterScene(2, GameplayScene.Build);
		MenuPrefabs.Register();
		GameplayPrefabs.Register();
	}

	/// <summary>
	/// Loads the launch scene, then the main menu it hands over to.
	/// </summary>
	public static void Start()
	{
		SceneManager.LoadScene(0);
		EngineHost.RunFrame();
		SceneManager.LoadScene(1);
		EngineHost.RunFrame();
	}
}
