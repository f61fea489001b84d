/*
 * Base class for usable power-ups. SetActiveTheSkill binds the manager, loads the value and shows
 * the object. Activate consumes the bought power-up and reports its use to daily quests, and
 * subclasses override the rest.
 */
using UnityEngine;

namespace Gameplay {
    public class ActivePowerUp : MonoBehaviour {
        public EPowerUp ePowerUp;
        [SerializeField] private float powerUpValue;

        [HideInInspector] public PowerUpManager powerUpManager;
        [SerializeField] protected DurationSkillManager durationSkillManager;
        public Sprite skillIcon;

        public float PowerUpValue {
            get { return this.powerUpValue; }
            set { this.powerUpValue = value; }
        }

        public virtual void SetActiveTheSkill(PowerUpManager powerUpManager) {
            this.powerUpManager = powerUpManager;
            // The value comes from the manual power-up data for this ePowerUp and replaces any
            // value set in the inspector.
            this.powerUpValue = BinaryDataManager.Instance.ManualPowerUpData.GetPowerUpValue(ePowerUp);

            gameObject.SetActive(true);
        }

        public virtual void Activate() {
            powerUpManager.RemoveSpecificBoughtPowerUp(ePowerUp);
            // Any exception from the quest report is swallowed, so activation still completes.
            try {
                DailyQuestManager.Instance.ReportData(EDailyQuest.USEPOWERUP, 1);
            }
            catch {
            }
        }

        public virtual void Deactivate() {
        }

        public virtual void SuddenInterrupt() {
        }

        public virtual void OnSceneDestroy() {
        }
    }
}
