/*
 * Pet skill that periodically takes the shared magnet ability. Every DelayActivate seconds it
 * waits until no ability is in use, then announces itself as the magnet target. It shows its
 * effect for magnetDuration, then releases the magnet with a null target. The static magnetAbility
 * event keeps pets in step: a null broadcast restarts this pet's loop, and any other target stops
 * its running loop and hides its effect.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
    public class PetMagnetSkill : PetSkill
    {
        [SerializeField]
        float magnetDuration = 3f;
        IEnumerator magnetCoroutine;
        public GameObject magnetEffect;

        void Awake()
        {
            PlayerGoldManager.magnetAbility += PlayerMagnetCallback;
            ActivateSkill();
        }
        void OnDestroy()
        {
            PlayerGoldManager.magnetAbility -= PlayerMagnetCallback; 
            // A pet destroyed while it holds the magnet releases it, or no one could take it again.
            if (PlayerGoldManager.targetTrans == transform)
                PlayerGoldManager.InvokeMagetAbility(null);
        }
        void PlayerMagnetCallback (Transform target)
        {
            // A null target means the magnet is free, so this pet restarts its loop and begins a
            // fresh DelayActivate wait.
            if (target == null) {
                ActivateSkill();
                return;
            }
            if (target != transform) {
                if (magnetCoroutine != null) {
                    StopCoroutine(magnetCoroutine);
                    magnetEffect.SetActive(false);
                }
            }
        }
        public override void ActivateSkill()
        {
            // Stopping the previous iterator first ensures each pet runs at most one magnet loop.
            if (magnetCoroutine != null)
            {
                StopCoroutine(magnetCoroutine);
            }
            // The iterator is stored so PlayerMagnetCallback and the next ActivateSkill call can
            // stop this exact run.
            magnetCoroutine = DoMagnetAbility();
            StartCoroutine(magnetCoroutine);
        }
        IEnumerator DoMagnetAbility()
        {
            while (true)
            {
                yield return new WaitForSeconds(DelayActivate);
                yield return new WaitUntil(() => !PlayerGoldManager.isUsingAbility);
                PlayerGoldManager.InvokeMagetAbility(transform);
                magnetEffect.SetActive(true);
                yield return new WaitForSeconds(magnetDuration);
                PlayerGoldManager.InvokeMagetAbility(null);
                magnetEffect.SetActive(false);
            }
        }
        /// <summary>
        /// Gets or sets the magner duration.
        /// </summary>
        /// <value>The magner duration.</value>
        public float MagnetDuration
        {
            get
            {
                return magnetDuration;
            }
            set
            {
                magnetDuration = value;
            }
        }
    }
}
