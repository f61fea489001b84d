/*
 * Asset that carries the chosen hero, pet, game mode and game counter between scenes. It is loaded
 * lazily from Resources through a static accessor, and ClearData resets the selections.
 */
using UnityEngine;

public class GameplayConstructor : ScriptableObject {
	[SerializeField] int heroID;
	public int HeroID { get { return heroID; } set { heroID = value; } }

	[SerializeField] int petID;
	public int PetID { get { return petID; } set { petID = value; } }

	[SerializeField] int gameCounter;
	public int GameCounter { get { return gameCounter; } set { gameCounter = value; } }

	[SerializeField] GameMode gameMode;
	public GameMode GameMode { get { return gameMode; } set { gameMode = value; } }
	[SerializeField] int videoGoldReward = 200; public int VideoGoldReward { get { return videoGoldReward; } }

	static GameplayConstructor instance = null;
	public static GameplayConstructor Instance
	{
		get
		{

			if (instance == null)
			{
				// Loaded from this Resources path on first access and cached. If the asset is
				// missing, an error is logged and null is returned, so the load is retried on the
				// next access.
				instance = Resources.Load<GameplayConstructor>("Game Data/Gameplay Constructor Data");
				if (instance == null)
				{
					Debug.LogError("Load Resource Failed!");
					return null;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Resets to the starting values: hero 0, pet 1, normal mode and a game counter of 1.
	/// </summary>
	public void ClearData()
	{
		heroID = 0;
		petID = 1;
		gameMode = GameMode.NORMAL;
		gameCounter = 1;
	}
}
