using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Asset for one hero skill: its name key, icon, and duration, cooldown and upgrade price per
    /// level (entry level - 1).
    /// </summary>
    public class ManualSkillData : ScriptableObject
    {
        [SerializeField] private string skillName;
        public Sprite spriteSkill;
        [SerializeField] private SkillLevelData[] skillDataLevel;

        public string SkillName { get { return skillName; } }

        public SkillLevelData[] SkillDataLevel { get { return skillDataLevel; } }
    }

    [Serializable]
    public class SkillLevelData
    {
        /// <summary>
        /// Gold to move from this level to the next.
        /// </summary>
        [SerializeField] private int price;
        [SerializeField] private float duration;
        [SerializeField] private float cooldown;

        public int Price { get { return price; } }

        public float Duration { get { return duration; } }

        public float Cooldown { get { return cooldown; } }
    }
}
