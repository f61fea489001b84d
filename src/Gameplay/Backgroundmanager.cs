/*
 * Owns the persistent background, a camera prefab per map loaded from Resources and parented under
 * this manager so it lives across scenes. It caps the frame rate by device memory and re-enables
 * or reloads the background on scene load. It turns the camera on for the START and COMEOUTPORTAL
 * states, tweens its zoom for boss moments and cycles through six backgrounds on stage change.
 */
using UnityEngine;
using DG.Tweening;
using Gameplay;
using UnityEngine.SceneManagement;

namespace Gameplay
{
	public class BackgroundManager : MonoBehaviour
	{
		[SerializeField]
		private int currentBack;
		public static BackgroundManager Instance;
		public GameObject currentActiveBack;
		private Camera currentActiveCam;
		[HideInInspector]
		public bool isDoneLoadResource;

		void Awake()
		{
			if (Instance != null)
			{
				Destroy(gameObject);
				return;
			}
			else
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}

			// Devices with 512 MB of memory or less are capped at 30 fps, others at 60.
			if (SystemInfo.systemMemorySize <= 512)
			{
				Application.targetFrameRate = 30;
			}
			else
			{
				Application.targetFrameRate = 60;
			}
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		void OnLevelWasLoaded()
		{
			try
			{
				int scene = SceneManager.GetActiveScene().buildIndex;
				// Build indexes 2 and 4 keep the current background; any other scene starts again
				// from background 0. Exceptions here are ignored.
				if (scene == 2 || scene == 4)
				{
					currentActiveCam.enabled = true;
				}
				else
				{
					currentBack = 0;
					SetActiveSpecificBackground(currentBack);
				}
			}
			catch { }

		}

		void OnDestroy()
		{
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		public void SetActiveSpecificBackground(int mapNumber)
		{
			LoadResourcesAsync(mapNumber);
		}

		public void LoadResourcesAsync(int mapNumber)
		{
			if (currentActiveBack != null)
			{
				Destroy(currentActiveBack);
				currentActiveBack = null;
			}
			// Map numbers are zero-based, so map 0 loads Camera Back 1.
			currentActiveBack = (GameObject)Instantiate(Resources.Load(string.Format("Prefabs/Background/Camera Back {0}", mapNumber + 1)));
			currentActiveCam = currentActiveBack.GetComponent<Camera>();
			currentActiveBack.transform.parent = this.transform;
	        isDoneLoadResource = true;
		}

		public void ZoomInOnFinishBoss()
		{
	        DOTween.To(() => currentActiveCam.orthographicSize, x => currentActiveCam.orthographicSize = x, 3f, 1f);
		}


		public void ZoomOutOnBossExplose()
		{
			DOTween.To(() => currentActiveCam.orthographicSize, x => currentActiveCam.orthographicSize = x, 4f, 1f);
		}
		public void SetActivitiveCameraComponent(bool active)
		{
			currentActiveCam.enabled = active;
		}

		void GameStateCallback(GameState state)
		{
			switch (state)
			{
				case GameState.START:
				case GameState.COMEOUTPORTAL:
					currentActiveCam.enabled = true;
					break;
			}
		}

		public void SwitchBackgroundOnStageChange()
		{
			// Wraps after six backgrounds: 4 becomes 5, and 5 becomes 0.
			currentBack = currentBack + 1 == 6 ? currentBack = 0 : currentBack + 1;
			SetActiveSpecificBackground(currentBack);
		}
	}
}
