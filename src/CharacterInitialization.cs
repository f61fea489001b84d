/*
 * Holds one character's serialized stats as an asset; health and the score and gold bonuses are
 * read-only, while the free flag, unlock price and name can be changed at runtime.
 */
using UnityEngine;

public class CharacterInitialization : ScriptableObject {

	[SerializeField] bool isFreeCharacter;
	[SerializeField] int health;
	[SerializeField] float scoreBonus;
	[SerializeField] float goldBonus;
	[SerializeField] float unlockPrice;
	/// <summary>
	/// This default is used only when a new asset is created; a value saved on the asset overrides
	/// it.
	/// </summary>
	[SerializeField] string heroName = "Zed";

	public int Health { get { return health; } }
	
	public float ScoreBonus { get { return scoreBonus; } }
	
	public float GoldBonus { get { return goldBonus; } }

	public bool IsFreeCharacter { get { return isFreeCharacter; } set { isFreeCharacter = value; } }

	public float UnlockPrice { get { return unlockPrice; } set { unlockPrice = value; } }

	public string HeroName { get { return heroName; } set { heroName = value; } }

}
