/*
 * Drives the start of a run and broadcasts game-wide state and speed changes. Awake subscribes its
 * own handler to the static state event and starts a coroutine that fades out the loading image,
 * spawns the hero prefab chosen by GameplayConstructor, caches player and boss components, and
 * then enables the component. Update then waits for the player to touch ground and raises START
 * once. Other components subscribe to the two static events, so they must unsubscribe when
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Facebook.Unity;

namespace Gameplay
{
    public class GameStateManager : MonoBehaviour
    {
        public delegate void GameStateChanged(GameState gameState);
        public static event GameStateChanged gameStateChanged;

        public delegate void SpeedyChanged(float factor, bool baseSpeed);
        public static event SpeedyChanged speedyChanged;

        public List<BossController> listBossController;

        [HideInInspector]
        public GameObject mainCharacter;
        public UnityEngine.UI.Image imageLoading;


        PlayerMovement playerMovement;

        DateTime startMoment;

        public SwipeAttack swipeAttack;

		// Use this for initialization
		void Awake ()
        {
            gameStateChanged += GameStateCallback;

            StartCoroutine(InstantiateMainCharactor());
            startMoment = DateTime.Now;
            
        }

        /// <summary>
        /// Each WaitForFixedUpdate puts a physics step between stages, so the character is spawned
        /// and active before ComponentCacher caches player components, and playerMovement is set
        /// before the bosses are cached and Update is enabled.
        /// </summary>
        private IEnumerator InstantiateMainCharactor()
        {
            imageLoading.DOFade(0f, 0.5f).OnComplete(
                   () =>
                   {
                       imageLoading.gameObject.SetActive(false);
                   }
            );

            yield return new WaitForFixedUpdate();

            // The prefab path is built from the hero ID; for example, ID 3 loads
            // Prefabs/Character/Stickman 3.
            mainCharacter = Instantiate(Resources.Load(string.Format("Prefabs/Character/Stickman {0}", GameplayConstructor.Instance.HeroID)) as GameObject);
            mainCharacter.SetActive(true);

            yield return new WaitForFixedUpdate();

            ComponentCacher.Instance.CachePlayerComponent();

            playerMovement = ComponentCacher.Instance.PlayerMovement;

            yield return new WaitForFixedUpdate();

            for (int i = 0; i < listBossController.Count; i++)
            {
                listBossController[i].CacheComponent();
                listBossController[i].bossHealth.CacheComponent();
            }

            enabled = true;
        }
	
	    /// <summary>
	    /// Runs only while enabled. It raises START on the first grounded frame and then disables
	    /// itself, and exceptions from START subscribers are swallowed so that the disable still
	    /// happens.
	    /// </summary>
	    void Update ()
        {
	        if(playerMovement.isGrounded)
            {
                try
                {
                    InvokeGameStateEvent(GameState.START);
                }
                catch
                {
                }
                enabled = false;
            }
	    }

        /// <summary>
        /// Static events outlive this object, so the handler is removed here, and then a full
        /// garbage collection is forced.
        /// </summary>
        void OnDestroy()
        {
            gameStateChanged -= GameStateCallback;

            GC.Collect();
        }

        void GameStateCallback(GameState state)
        {
            switch(state)
            {
                // A 2-second tween from 1 to 0 with an empty setter works as a timer. When it
                // completes, Update resumes, so START is raised again once the reborn player
                // lands.
                case GameState.REBORN:
                    DOTween.To(() => 1,
                        x => { }, 0, 2).OnComplete(
                        () =>
                        {
                            enabled = true;
                        });
                    break;

                // Entering a portal sends factor 1.5 as a non-base speed, and leaving it sends
                // factor 1.0 marked as base speed.
                case GameState.COMEINPORTAL:
                    InvokeSpeedyEvent(1.5f, false);
                    break;

                case GameState.COMEOUTPORTAL:
                    InvokeSpeedyEvent(1.0f, true);
                    break;

                case GameState.BOSSEXPLOSE:
                    swipeAttack.UnsubscribeEvent();
                    break;

            }
        }

        /// <summary>
        /// An event with no subscribers is null in C#, so the check stops a NullReferenceException
        /// when nothing listens.
        /// </summary>
        public void InvokeGameStateEvent(GameState state)
        {
            if(gameStateChanged != null)
            {
                gameStateChanged(state);
            }
        }

        public void InvokeSpeedyEvent(float factor, bool isBaseSpeed)
        {
            if(speedyChanged != null)
            {
                speedyChanged(factor, isBaseSpeed);
            }
        }


        /// <summary>
        /// ContextMenu adds this to the component's context menu in the Inspector, so REBORN can be
        /// triggered by hand.
        /// </summary>
        [ContextMenu("Reborn")]
        public void PlayerReborn()
        {
            gameStateChanged(GameState.REBORN);
        }

        public void StartSwipeParty()
        {
            swipeAttack.SubscribeEvent();
        }

        public void SendPlayTime()
        {
            // Measures wall-clock time since Awake and sends it in milliseconds; any analytics
            // failure is ignored.
            TimeSpan playDuration = DateTime.Now.Subtract(startMoment);
            try
            {
                AnalyticsManager.Instance.SendTiming("Thanh tich", (long)playDuration.TotalMilliseconds, "Gameplay", "Thoi gian choi");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reverses the opening fade: the image is reactivated and its alpha goes to 1 over one
        /// second, and FinishTrialStage waits out that second before loading the menu.
        /// </summary>
        public void DoFadeInOnClearStage()
        {
            imageLoading.gameObject.SetActive(true);
            imageLoading.DOFade(1f, 1.0f);
        }
	}
}
