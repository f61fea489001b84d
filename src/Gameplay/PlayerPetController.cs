/*
 * Spawns the chosen pet prefab and activates it when the game starts. A negative PetID means no
 * pet, so nothing is loaded or subscribed. On START the pet is shown and positioned, and any
 * failure is logged. The component then unsubscribes and destroys itself, while the pet stays.
 */
using UnityEngine;
using System;
using MadCommons;
using Mad2D;

namespace Gameplay
{
	/// <summary>
	/// This Object take of controlling the Pet
	/// </summary>
	public class PlayerPetController : MonoBehaviour 
	{
		private GameObject pet;

		void Awake()
		{
			if(GameplayConstructor.Instance.PetID < 0)
				return;
			GetPetComponent();
			GameStateManager.gameStateChanged += GameStateChangedCallback;
		}

		void OnDestroy()
		{
			GameStateManager.gameStateChanged -= GameStateChangedCallback;
		}

		private void GetPetComponent()
		{
			pet	= Instantiate(Resources.Load(string.Format("Prefabs/Pets/Pref Pet {0}", GameplayConstructor.Instance.PetID)) as GameObject);
		}

		private void GameStateChangedCallback(GameState state)
		{
			switch(state)
			{
			case GameState.START:
				try
				{
					pet.SetActive (true);
					pet.GetComponent<CompanionController>().SetPositionOnAwake ();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				GameStateManager.gameStateChanged -= GameStateChangedCallback;
				Destroy(this);
				break;
			}
		}
	}
}
