// The host's part of the engine: registers the scene and prefab builders, then starts as Unity does.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
	/// <summary>
	/// Port of the web API stand-in on 127.0.0.1; Start moves it to a free one when it is taken.
	/// </summary>
	public static int WebApiPort = 5080;

	public static void Register()
	{
		EngineHost.RegisterScene(0, LaunchScene.Build);
		EngineHost.RegisterScene(1, MenuScene.Build);
		EngineHost.RegisterScene(2, GameplayScene.Build);
		MenuPrefabs.Register();
		GameplayPrefabs.Register();
	}

	/// <summary>
	/// Starts the web API stand-in, loads the launch scene, then the main menu it hands over to.
	/// </summary>
	public static void Start()
	{
		WebApiPort = WebApiServer.Start(WebApiPort);
		SceneManager.LoadScene(0);
		EngineHost.RunFrame();
		SceneManager.LoadScene(1);
		EngineHost.RunFrame();
	}
}
