/*
 * Moves a gold piece toward a target transform once it comes within pullRange. Magnet activation
 * arrives through the static PlayerGoldManager.magnetAbility delegate, which the item joins when
 * enabled and leaves when disabled or on level load; a target set there, or one already active
 * when the item is enabled, switches this component on at a higher speed. Update only checks
 * distance, and the accelerating pull runs in a coroutine that ends by invoking the got-item event
 * and deactivating the object.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class GoldItem : MonoBehaviour
    {
        public float originSpeed = 5f;
        public float pullRange = 4f;

        private Transform targetTrans;
        private Transform trans;
        private GameplayItem gameplayItem;
        private float currentSpeed;

        private void Awake()
        {
            trans = transform;
            gameplayItem = GetComponent<GameplayItem>();
        }

        private void Update()
        {
            if (RangeToTarget() <= pullRange)
            {
                StartCoroutine(DoAttractedCoroutine());
                // Disabling stops Update, so the coroutine starts only once per activation.
                enabled = false;
            }
        }

        private IEnumerator DoAttractedCoroutine()
        {
            currentSpeed = originSpeed;
            // Stops within 0.4 units of the point it aims at. Speed grows by 0.015 per
            // frame, so after 100 frames it is 1.5 above its start.
            while (Vector3.Distance(trans.position, AimPoint()) > 0.4f)
            {
                trans.position = Vector3.MoveTowards(trans.position,
                                                     AimPoint(),
                                                     currentSpeed * Time.deltaTime);
                currentSpeed += 0.015f;
                yield return null;
            }
            // The got-item event fires before the object is deactivated, so its listeners still
            // see it active.
            gameplayItem.InvokeGotItemEvent();
            gameObject.SetActive(false);
        }

        private void DoMoveToTarget()
        {
            // Overrides the inspector value, so a magnet pull starts at 15 units per second
            // instead of the default 5.
            originSpeed = 15;
            enabled = true;
        }

        public void OnObjectEnabled()
        {
            // Delegate equality compares target and method, so the fresh instance built in
            // OnObjectDisabled removes this same subscription.
            PlayerGoldManager.magnetAbility += new PlayerGoldManager.MagnetAbility(MagnetAbilityCallback);
            if (PlayerGoldManager.isUsingAbility)
            {
                targetTrans = PlayerGoldManager.targetTrans;
                DoMoveToTarget();
            }
        }

        public void OnObjectDisabled()
        {
            PlayerGoldManager.magnetAbility -= new PlayerGoldManager.MagnetAbility(MagnetAbilityCallback);
            enabled = false;
        }

        private void OnLevelWasLoaded()
        {
            PlayerGoldManager.magnetAbility -= new PlayerGoldManager.MagnetAbility(MagnetAbilityCallback);
        }

        private void MagnetAbilityCallback(Transform target)
        {
            // A null target stops the distance check in Update.
            if (target == null)
                enabled = false;
            else
            {
                targetTrans = target;
                DoMoveToTarget();
            }
        }

        private void MoveToTarget()
        {
            trans.position = Vector3.MoveTowards(trans.position,
                                                 new Vector3(targetTrans.position.x, targetTrans.position.y + 0.5f, 0),
                                                 originSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Half a unit above the target's pivot, on the z = 0 plane.
        /// </summary>
        private Vector3 AimPoint()
        {
            return new Vector3(targetTrans.position.x, targetTrans.position.y + 0.5f, 0);
        }

        private float RangeToTarget()
        {
            // Distance in the x-y plane only: target (3, 4) and item (0, 0) give 5, which is
            // outside the default pullRange of 4.
            return (new Vector2(targetTrans.position.x - trans.position.x, targetTrans.position.y - trans.position.y).magnitude);
        }

        private void MoveToTarget(Transform target)
        {
            targetTrans = target;
        }
    }
}
