/*
 * Builds and reveals the lose screen when a LOSE request is broadcast. It fills in the hero image,
 * distance, score with its bonus and breakdown, and gold with its bonus, then shows the panel
 * after delayShow and fades the gameplay music. The score and gold managers are fetched from
 * ComponentCacher one second after CacheComponent. A LOSE broadcast before then would read unset
 * fields. Any other broadcast value hides the screen if it is showing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Gameplay
{
	public class CanvasLose : GameplayCanvas
	{
		PlayerScoreManager playerScoreManager;
		PlayerGoldManager playerGoldManager;

		int scoreBonusValue;
		int goldBonusValue;

		[Header("UI Component")]
		public Text textTotalPoint;
		public Text textPointBonus;
		public Text textGold;
		public Text textDistance;

		[Header("Score Detail UI Component")]
		public Text textBaseScore;
		public Text textTotalScore;
		public List<SSourceScoreBonusUI> listSourceScoreBonusUI;

		[Space(10)]
		public GameObject iconHighScore;
		public RectTransform rectBlackLine;

		[Space(10)]
		public Image imageHero;

		[System.Serializable]
		public struct SSourceScoreBonusUI
		{
			public GameObject slot;
			public Text textSource;
			public Text scoreBonus;
		}

		public override void CacheComponent (CanvasController cc)
		{
			base.CacheComponent (cc);

			CanvasController.invokeGameplayCanvasEvent += InvokeCanvasCallback;
			// Player managers are read one second later; ShowGameResult depends on them being set
			// by then.
			Invoke ("CachePlayerComponent", 1f);
		}

		public override void UnsetStaticEventUI ()
		{
			CanvasController.invokeGameplayCanvasEvent -= InvokeCanvasCallback;
		}

		public void FinishGame ()
		{
			SceneManager.LoadScene (1); 
		}

		private void CachePlayerComponent ()
		{
			playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
			playerGoldManager = ComponentCacher.Instance.PlayerGoldManager;
		}

		protected override void InvokeCanvasCallback (EGameplayCanvas canvas)
		{
			switch (canvas)
			{
				case EGameplayCanvas.LOSE:
					if (!isShowing)
					{
						isShowing = true;
						// Results are written and their tweens begin at once, while ShowCanvas
						// reveals the panel only after delayShow.
						ShowGameResult ();
						Invoke ("ShowCanvas", delayShow);
						SoundManager.Instance.DoFadeCurrentGameplayMusic (0.5f, 2f, delayShow);
					}
					break;
				default:
					if (isShowing)
						HideCanvas ();
					break;
			}
		}

		private void ShowGameResult ()
		{
			// Resource names count from 1 while HeroID counts from 0, so HeroID 0 loads "Lose
			// Image/Lose Hero 1".
			imageHero.sprite = Resources.Load<Sprite> (string.Format ("Lose Image/Lose Hero {0}", GameplayConstructor.Instance.HeroID + 1));
			imageHero.SetNativeSize ();

			ShowScoreResult ();
			ShowGoldResult ();
			textDistance.text = playerScoreManager.DistanceRun.ToString ();
		}

		private void ShowScoreResult ()
		{
			// The cast truncates: a TotalScore of 1000 with factor 0.25 gives 250, and a factor
			// giving 12.9 gives 12.
			scoreBonusValue = (int)(playerScoreManager.TotalScore * MainCharacterData.Instance.ScoreBonusFactor);
			textTotalPoint.text = playerScoreManager.TotalScore.ToString ();
			textPointBonus.text = scoreBonusValue.ToString ();
			ShowScoreDetail ();

			MakeBonusScoreEffect (playerScoreManager.TotalScore);

			// The stored last score includes the bonus, e.g. 1000 + 250 = 1250.
			BinaryDataManager.Instance.GameStatistics.TheLastScore = playerScoreManager.TotalScore + scoreBonusValue;
		}

		private void ShowGoldResult ()
		{
			// Gold bonus uses the same truncation; the label shows base gold, then the bonus in
			// yellow rich text.
			goldBonusValue = (int)(playerGoldManager.CollectedGold * MainCharacterData.Instance.GoldBonusFactor);
			textGold.text = string.Format ("{0}    <color=#FFFF00FF>+ {1}</color>", playerGoldManager.CollectedGold, goldBonusValue);
			AnalyticsManager.Instance.SendEvent ("Thanh tich", "Gameover", "Collected Gold", playerGoldManager.CollectedGold + goldBonusValue);
		}

		private void ShowScoreDetail ()
		{
			textBaseScore.text = playerScoreManager.TotalScore.ToString ();
			textTotalScore.text = (playerScoreManager.TotalScore + scoreBonusValue).ToString ();

			// The UI slot list is indexed by bonus-source index, so it needs at least as many
			// entries as there are bonus sources.
			for (int i = 0, maxLength = MainCharacterData.Instance.listScoreSourceBonus.Count; i < maxLength; i++)
			{	
				listSourceScoreBonusUI [i].textSource.text = MainCharacterData.Instance.listScoreSourceBonus [i].sourceName;
				listSourceScoreBonusUI [i].scoreBonus.text = ((int)(playerScoreManager.TotalScore * MainCharacterData.Instance.listScoreSourceBonus [i].bonusFactor)).ToString ();
				listSourceScoreBonusUI [i].slot.SetActive (true);
			}

			if (MainCharacterData.Instance.listScoreSourceBonus.Count < listSourceScoreBonusUI.Count)
			{
				// Unused slots are hidden, e.g. 2 sources and 4 slots hides slots 2 and 3.
				for (int i = MainCharacterData.Instance.listScoreSourceBonus.Count; i < listSourceScoreBonusUI.Count; i++)
				{
					listSourceScoreBonusUI [i].slot.SetActive (false);
				}
			}
		}

		private void MakeBonusScoreEffect (int currentScoreValue)
		{
			// The adding sound starts at 1 s, together with the counting tweens.
			Invoke ("MakeSFXScoreAddingSound", 1);
			// After a 1 s delay, the total counts from base to base plus bonus over 1 s; only a
			// strictly greater result replaces the stored high score and shows the icon.
			DOTween.To (() => currentScoreValue, x => textTotalPoint.text = x.ToString (), (currentScoreValue + scoreBonusValue), 1f).SetDelay (1).OnComplete (() => 
				{
					if (currentScoreValue + scoreBonusValue > BinaryDataManager.Instance.GameStatistics.HighScore)
					{
						BinaryDataManager.Instance.GameStatistics.HighScore = currentScoreValue + scoreBonusValue;
						iconHighScore.SetActive (true);
						SoundManager.Instance.MakeSFXUISound (2);
					}
				});
			// Meanwhile the bonus text counts down to 0, so the bonus appears to move into the
			// total.
			DOTween.To (() => scoreBonusValue, x => textPointBonus.text = x.ToString (), 0, 1f).SetDelay (1);
			// The line collapses at 2.1 s, just after both counting tweens end at 2 s.
			rectBlackLine.DOScaleY (0f, 0.2f).SetDelay (2.1f);
		}

		private void MakeSFXScoreAddingSound ()
		{
			SoundManager.Instance.MakeSFXUISound (4);
		}
	}
}
