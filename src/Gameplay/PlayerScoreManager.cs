/*
 * Tracks the player's score during a run and saves distance and high-score statistics when the
 * object is destroyed. A coroutine started on START samples the player's x position as the
 * distance, and bonus pickups add killing points. Both setters recompute the total and push it to
 * the UI text. The game mode picks a static multiplier that applies to bonuses and distance alike.
 */
using UnityEngine;
using System.Collections;
using System;
using MadCommons;
using Mad2D;
using UnityEngine.UI;

namespace Gameplay
{
	/// <summary>
	/// Class for Score management of the player
	/// </summary>
	public class PlayerScoreManager : MonoBehaviour 
	{
		[SerializeField]private int score				= default(int);
		[SerializeField]private int distanceRun			= default(int);
		[SerializeField]private int killingPoint		= default(int);
		private Transform playerTrans					= default(Transform);
		[HideInInspector]public Text textPoint			= default(Text);
		private IEnumerator coroutineMetCounter			= default(IEnumerator);
		private GameplayStatistics gameplayStatistics	= default(GameplayStatistics);
		public MainCharacterData mainCharacterData		= default(MainCharacterData);
		/// <summary>
		/// Static, so the score formula always uses the value last set in Start: 2 in HARD and 1 in
		/// the other listed modes.
		/// </summary>
		public static int runtimeScoreBonusFactor		= 1;
		private TextMeshManager textMeshManager			= default(TextMeshManager);
		public static Vector3 textMeshPosition			= default(Vector3);

		void Awake()
		{
			BonusStuffGameplay.plusTheBonus += PlusBonusCallback;
			textPoint						= GameObject.Find ("Canvas Non GR/Image Point Icon/Text Point Archieved").GetComponent<Text>();
			if(textPoint == null)
				Debug.LogError ("Text Point not found!");
			playerTrans						= ((PlayerMovement)GameObject.FindObjectOfType(typeof(PlayerMovement))).transform;
			GameStateManager.gameStateChanged += GameStateCallback;
			gameplayStatistics				= ComponentCacher.Instance.GameplayStatistics;
			textMeshManager					= ComponentCacher.Instance.TextMeshManager;
		}

		private void Start()
		{
			switch(GameplayConstructor.Instance.GameMode)
			{
			case GameMode.NORMAL:
				runtimeScoreBonusFactor = 1;
				break;

			case GameMode.HARD:
				runtimeScoreBonusFactor = 2;
				break;
				
			case GameMode.TRYCHARACTER:
				runtimeScoreBonusFactor = 1;
				break;
			case GameMode.TEST:
				runtimeScoreBonusFactor	= 1;
				break;
			}
		}

		private void PlusBonusCallback(BonusUnit unit, Vector3 position)
		{
			switch(unit.bonusThing)
			{
			case BonusStuff.BONUS:
				// The bonus value is multiplied by the mode factor before it is added, then shown
				// floating 1.5 to 2 units above the pickup.
				int value = unit.bonusValue * runtimeScoreBonusFactor;
				KillingPoint += value;
				textMeshManager.ShowPointTextMesh (value, new Vector3 (position.x, position.y + UnityEngine.Random.Range(1.5f, 2.0f), 0.0f));
				break;
			}
		}

		private void GameStateCallback (GameState state)
		{
			switch(state)
			{
			case GameState.START:
				coroutineMetCounter = MetterCounter();
				StartCoroutine (coroutineMetCounter);
				break;
			case GameState.LOSE:
				// Stops the same enumerator started on START, freezing the distance at its last
				// sample.
				StopCoroutine(coroutineMetCounter);
				break;
			}
		}

		private IEnumerator MetterCounter()
		{
			while(true)
			{
				// Distance is the player's x position truncated to an int, refreshed every second
				// fixed step.
				DistanceRun		= (int)playerTrans.position.x;
				yield return new WaitForFixedUpdate ();
				yield return new WaitForFixedUpdate ();
			}
		}
		/*
		 * Calculate Score Stats
		 */
		public void PlayerScoreStatistics()
		{
			// The run's distance reaches the quest before ResetPoint, whichever OnDestroy calls this first.
			try
			{
				DailyQuestManager.Instance.ReportData(EDailyQuest.RUNAGAME, distanceRun);
			}
			catch
			{
				
			}
			// Character trials report to the daily quest but keep no statistics and skip the
			// reset.
			if(GameplayConstructor.Instance.GameMode == GameMode.TRYCHARACTER)
				return;
			if(distanceRun > gameplayStatistics.DistanceRunAGame)
				gameplayStatistics.DistanceRunAGame	= distanceRun;
			gameplayStatistics.TotalDistanceRun			+= distanceRun;

			if(TotalScore > gameplayStatistics.HighScore)
				gameplayStatistics.HighScore			= TotalScore;

			ResetPoint ();
		}

		private void ResetPoint()
		{
			distanceRun		= 0;
			killingPoint	= 0;
			TotalScore		= 0;
		}

		public int TotalScore
		{
			get
			{
				return score;
			}
			set
			{
				score	= value;
				try
				{
					// Any exception while updating the label is ignored, so the score still
					// changes even without a label.
					textPoint.text	= score.ToString();
				}
				catch
				{
				}
			}
		}

		public int KillingPoint
		{
			get
			{
				return killingPoint;
			}
			set
			{
				killingPoint	= value;
				// The total is killing points plus distance times 97 times the factor: 300 points
				// at distance 50 in HARD give 300 + 50*97*2 = 10000.
				TotalScore	 	= killingPoint + (distanceRun * 97 * runtimeScoreBonusFactor);
			}
		}

		public int DistanceRun
		{
			get
			{
				return distanceRun;
			}
			set
			{
				distanceRun 	= value;
				TotalScore 		= killingPoint + (distanceRun * 97 * runtimeScoreBonusFactor);
			}
		}
		private void OnDestroy()
		{
			BonusStuffGameplay.plusTheBonus -= PlusBonusCallback;
			GameStateManager.gameStateChanged -= GameStateCallback;
			PlayerScoreStatistics();
		}
	}
}
