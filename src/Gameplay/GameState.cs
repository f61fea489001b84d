namespace Gameplay
{
	/// <summary>
	/// States broadcast by GameStateManager. Scene objects pass them as ints through
	/// GameStateInvoker, so the order must not change.
	/// </summary>
	public enum GameState
	{
		START,
		LOAD,
		PAUSE,
		RESUME,
		WIN,
		LOSE,
		ACTIVEATTACK,
		COMEINPORTAL,
		LEAVEPORTAL,
		REBORN,
		NEXTSTAGE,
		FINISHBOSS,
		BOSSEXPLOSE,
		CLEARSTAGE,
		COMEOUTPORTAL,
		SWITCHSTAGE,
		INVOKEBOSS,
		KILLEDBOSS
	}
}
