/*
 * Plays the portal transition on its own camera when the game state changes. On COMEINPORTAL it
 * fades and stretches in two backdrop sprites while a coroutine flips between them, then turns off
 * the background and UI cameras and raises SWITCHSTAGE. On COMEOUTPORTAL it turns those cameras
 * back on, shrinks the sprites away and stops the flipping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gameplay;
using DG.Tweening;

namespace Gameplay
{
	public class SwitchingStageEffect : MonoBehaviour
	{
		public Transform back1Trans;
		public Transform back2Trans;
		public float speed;
		public float switchingTime = 0.1f;
		public float outScreen;
		public float offset;
		private SpriteRenderer sprite1;
		private SpriteRenderer sprite2;
		private Camera cam = new Camera();
		private GameStateManager gameStateManager;
		public List<GameObject> listLight;
		public Camera camUI;

		/// <summary>
		/// Kept so that MakeFadeOut can stop the same coroutine that MakeFadeIn started.
		/// </summary>
		IEnumerator switchingCoroutine;
		private void Awake()
		{
			sprite1 = back1Trans.GetComponent<SpriteRenderer>();
			sprite2 = back2Trans.GetComponent<SpriteRenderer>();
			cam = GetComponent<Camera>();
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		private void Start()
		{
			// Needs ComponentCacher.Instance, which is set in that component's Awake.
			gameStateManager = ComponentCacher.Instance.GameStateManager;
		}
		void OnDestroy()
		{
			GameStateManager.gameStateChanged -= GameStateCallback;
		}
		void GameStateCallback(GameState state)
		{
			switch (state)
			{
				case GameState.COMEINPORTAL:
					MakeFadeIn();
					break;
				case GameState.COMEOUTPORTAL:
					MakeFadeOut();
					break;
			}
		}

		void MakeFadeIn()
		{
			cam.enabled = true;
			// Zero-duration tweens snap both sprites to invisible and flat before the 0.2 s fade
			// and stretch.
			sprite1.DOFade(0f,0f);
			sprite2.DOFade(0f, 0f);
			back1Trans.DOScaleY(0f, 0f);
			back2Trans.DOScaleY(0f, 0f);

			back1Trans.gameObject.SetActive(true);
			back2Trans.gameObject.SetActive(true);
			enabled = true;
			sprite1.DOFade(1f, 0.2f);
			sprite2.DOFade(1f, 0.2f);
			back1Trans.DOScaleY(1f, 0.2f);
			// Only the second tween's completion is used, since both tweens take 0.2 s.
			back2Trans.DOScaleY(1f, 0.2f).OnComplete(() =>
			{
				// SWITCHSTAGE is raised even if the camera or light steps throw.
				try
				{
					BackgroundManager.Instance.SetActivitiveCameraComponent(false);
					camUI.enabled = false;
	                for (int i = 0; i < listLight.Count; i++)
					{
						listLight[i].SetActive(true);
					}
				}
				catch { }
				gameStateManager.InvokeGameStateEvent(GameState.SWITCHSTAGE);
			});

			switchingCoroutine = SwitchSprite();
			StartCoroutine(switchingCoroutine);
		}

		//Make sprite flip rapidly
		IEnumerator SwitchSprite()
		{
			// Alternates the two backdrops every switchingTime seconds, 0.1 by default, until the
			// coroutine is stopped.
			while (true)
			{
				this.back1Trans.gameObject.SetActive(true);
	            this.back2Trans.gameObject.SetActive(false);
				yield return new WaitForSeconds(switchingTime);
				this.back2Trans.gameObject.SetActive(true);
				this.back1Trans.gameObject.SetActive(false);
				yield return new WaitForSeconds(switchingTime);
			}
		}

		void MakeFadeOut()
		{
			BackgroundManager.Instance.SetActivitiveCameraComponent(true);
			camUI.enabled = true;
			sprite1.DOFade(0f, 0.2f);
			sprite2.DOFade(0f, 0.2f);
			back1Trans.DOScaleY(0f, 0.2f);
			// Hiding, disabling and stopping the flip wait until the 0.2 s shrink completes.
			back2Trans.DOScaleY(0f, 0.2f).OnComplete(() =>
			{
				back1Trans.gameObject.SetActive(false);
				back2Trans.gameObject.SetActive(false);
				enabled = false;
	            cam.enabled = false;
				for (int i = 0; i < listLight.Count; i++)
				{
					listLight[i].SetActive(false);
				}
				StopCoroutine(switchingCoroutine);
			});
		}
	}
}
