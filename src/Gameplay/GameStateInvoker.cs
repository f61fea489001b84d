/*
 * Lets callers pass an int or a speed pair to drive the scene's GameStateManager, which is found
 * once in Awake; the int is cast straight to a GameState value.
 */
using UnityEngine;

namespace Gameplay
{
	public class GameStateInvoker : MonoBehaviour
	{
		private GameStateManager gameStateManager;

		void Awake()
		{
			gameStateManager = (GameStateManager)FindObjectOfType(typeof(GameStateManager));
		}

		public void InvokeGameState(int gameState)
		{
			gameStateManager.InvokeGameStateEvent((GameState)gameState);
		}

		public void InvokeGameSpeed(float speedFactor, bool isBaseSpeed)
		{
			gameStateManager.InvokeSpeedyEvent(speedFactor, isBaseSpeed);
		}
	}
}
