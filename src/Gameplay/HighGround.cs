/*
 * Makes a platform one-way for the player: its collider turns on once the player is above it and
 * off once the player is below. It hides itself after falling behind the camera, on portal entry
 * or on scene load. ComponentCacher supplies the camera and player transforms through InitClone.
 */
using UnityEngine;
using System.Collections;
using Gameplay;

namespace Gameplay
{
	public class HighGround : MonoBehaviour
	{
		private Transform stickTransform;
		private Transform transCam;
		[SerializeField]
		private Transform trans;
		[SerializeField]
		private BoxCollider2D box2D;
		[SerializeField]
		private float outScreen;
		private float heroY;
		private float maxPosY;
		private float minPosY;

		private void Awake()
		{
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		public void InitClone(Transform cameraTrans, Transform playerTrans)
		{
			this.transCam = cameraTrans;
			this.stickTransform = playerTrans;
		}

		public void KeepGameObjectAlive()
		{
			DontDestroyOnLoad(gameObject);
		}

		void OnEnable()
		{
			// The band is fixed from the position at activation: a platform at y 2 gets 2.3 and
			// 1.7, and between them the collider keeps its last state.
			this.maxPosY = this.trans.position.y + 0.3f;
			this.minPosY = this.trans.position.y - 0.3f;
			StartCoroutine(DeactiveOnPassScreen());
		}

		void OnDisable()
		{
			StopAllCoroutines();
		}

		void GameStateCallback(GameState gameState)
		{
			switch (gameState)
			{
				case GameState.START:
					enabled = true;
					break;
				case GameState.LOSE:
					enabled = false;
					box2D.enabled = false;
					break;
				case GameState.COMEINPORTAL:
					gameObject.SetActive(false);
					break;
			}
		}

		void Update()
		{
			heroY = stickTransform.position.y + 0.1f;
			
			if (heroY > maxPosY)
			{
				box2D.enabled = true;
			}
			else if (heroY < minPosY)
			{
				box2D.enabled = false;
			}

		}

		IEnumerator DeactiveOnPassScreen()
		{
			// Polls every 0.3 s until the platform is more than outScreen to the left of the
			// camera.
			while (trans.position.x > transCam.position.x - outScreen)
			{
				yield return new WaitForSeconds(0.3f);
			}
			this.gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		void OnLevelWasLoaded()
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
