using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Inspector-wired row for one skill of the hero screen. A class, since manualSkillData is set
    /// through the list at runtime.
    /// </summary>
    [Serializable]
    public class VisualSkillInfo
    {
        public ManualSkillData manualSkillData;
        public Image iconSkill;
        public Text skillName;
        public Text levelSkill;
        public Text duration;
        public Text cooldown;
        public Text price;
        public GameObject buttonUpgrade;
        public GameObject maxIcon;
        public ParticleSystem upgradeFx;
    }
}
