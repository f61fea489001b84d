using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Base for pet skills; DelayActivate is the interval between uses, default 3 seconds.
    /// </summary>
    public abstract class PetSkill : MonoBehaviour
    {
        [SerializeField]
        float delayActivate = 3f;
        /// <summary>
        /// The delay time of activate the skill.
        /// </summary>
        /// <value>The delay time.</value>
        public float DelayActivate
        {
            get
            {
                return delayActivate;
            }
            set
            {
                delayActivate = value;
            }
        }
        public abstract void ActivateSkill();
    }
}
