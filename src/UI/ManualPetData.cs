using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Asset for one pet: summon price, level count, the abilities of each level and the special
    /// abilities it has at every level.
    /// </summary>
    public class ManualPetData : ScriptableObject
    {
        [SerializeField] private string petName;
        /// <summary>
        /// Gold for pet 0, the pet's own material for pets 1 to 5.
        /// </summary>
        [SerializeField] private int summonPrice;
        [SerializeField] private int maxLevelPet;
        /// <summary>
        /// Entry level - 1 holds that level's abilities and the price of the next upgrade.
        /// </summary>
        [SerializeField] private List<PetLevelData> petAbilityLevel = new List<PetLevelData>();
        [SerializeField] private List<PetAbility> listSpecialAbility = new List<PetAbility>();

        public string PetName { get { return petName; } }

        public int SummonPrice { get { return summonPrice; } }

        public int MaxLevelPet { get { return maxLevelPet; } }

        public List<PetLevelData> PetAbilityLevel { get { return petAbilityLevel; } }

        public List<PetAbility> ListSpecialAbility { get { return listSpecialAbility; } }
    }

    [Serializable]
    public class PetLevelData
    {
        [SerializeField] private int price;
        [SerializeField] private List<PetAbility> listPetAbility = new List<PetAbility>();

        public int Price { get { return price; } }

        public List<PetAbility> ListPetAbility { get { return listPetAbility; } }
    }

    /// <summary>
    /// A fraction for bonuses and cooldown or duration changes (0.15 is 15%), a whole amount for
    /// health.
    /// </summary>
    [Serializable]
    public class PetAbility
    {
        [SerializeField] private EPetAbility ePetAbility;
        [SerializeField] private float bonusValue;

        public EPetAbility EPetAbility { get { return ePetAbility; } }

        public float BonusValue { get { return bonusValue; } }
    }
}
