using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's stats for the coming run, added up in the menu from the hero, pet and power-ups and
/// read in the gameplay scene. Loaded from Resources and kept in a static cache.
/// </summary>
public class MainCharacterData : ScriptableObject {
	[SerializeField] int health;
	public int Health { get { return health; } set { health = value; } }

	[SerializeField] float goldBonusFactor;
	public float GoldBonusFactor { get { return goldBonusFactor; } set { goldBonusFactor = value; } }

	/// <summary>
	/// Fraction taken off every skill cooldown, e.g. 0.1 makes a 10 s cooldown 9 s.
	/// </summary>
	[SerializeField] float reduceCoolDownFactor;
	public float ReduceCoolDownFactor { get { return reduceCoolDownFactor; } set { reduceCoolDownFactor = value; } }

	/// <summary>
	/// Fraction added to every skill duration, e.g. 0.2 makes a 5 s duration 6 s.
	/// </summary>
	[SerializeField] float increaseDurationFactor;
	public float IncreaseDurationFactor { get { return increaseDurationFactor; } set { increaseDurationFactor = value; } }

	public List<ScoreSourceBonus> listScoreSourceBonus = new List<ScoreSourceBonus>();

	/// <summary>
	/// Index 0 is the base attack, 1 to 3 the hero's skills.
	/// </summary>
	[SerializeField] SkillIndex[] listSkill = { new SkillIndex(), new SkillIndex(), new SkillIndex(), new SkillIndex() };
	public SkillIndex[] ListSkill { get { return listSkill; } }

	/// <summary>
	/// The sum of the per-source bonuses, so the total always matches the lines the result
	/// screen lists.
	/// </summary>
	public float ScoreBonusFactor
	{
		get
		{
			float total = 0;
			for (int i = 0; i < listScoreSourceBonus.Count; i++)
			{
				total += listScoreSourceBonus[i].bonusFactor;
			}
			return total;
		}
	}

	static MainCharacterData instance = null;
	public static MainCharacterData Instance
	{
		get
		{
			// Loaded lazily on first access; on failure, logs and returns null.
			if (instance == null)
			{
				instance = Resources.Load<MainCharacterData>("Game Data/Main Character Data");
				if (instance == null)
				{
					Debug.LogError("Load Resource Failed!");
					return null;
				}
			}
			return instance;
		}
	}

	public void AddScoreSourceBonus(string sourceName, float bonusFactor)
	{
		ScoreSourceBonus scoreSourceBonus = new ScoreSourceBonus();
		scoreSourceBonus.sourceName = sourceName;
		scoreSourceBonus.bonusFactor = bonusFactor;
		listScoreSourceBonus.Add(scoreSourceBonus);
	}

	/// <summary>
	/// Every script only adds to these values, so they are cleared before each run is set up.
	/// The skills are assigned, not added to, and are left as they are.
	/// </summary>
	public void ClearData()
	{
		health = 0;
		goldBonusFactor = 0;
		reduceCoolDownFactor = 0;
		increaseDurationFactor = 0;
		listScoreSourceBonus.Clear();
	}
}

/// <summary>
/// Duration and cooldown of one skill as set from the hero's skill level; reading them applies the
/// run's duration and cooldown factors.
/// </summary>
[Serializable]
public class SkillIndex {
	[SerializeField] float duration;
	[SerializeField] float cooldown;

	public float Duration
	{
		get { return duration * (1 + MainCharacterData.Instance.IncreaseDurationFactor); }
		set { duration = value; }
	}

	public float Cooldown
	{
		get { return cooldown * (1 - MainCharacterData.Instance.ReduceCoolDownFactor); }
		set { cooldown = value; }
	}
}

/// <summary>
/// One line of the score bonus: where it comes from and its fraction of the score.
/// </summary>
[Serializable]
public class ScoreSourceBonus {
	public string sourceName;
	public float bonusFactor;
}
