/*
 * Flies a dragon around the camera view while a skill runs, in three phases. ActivateDragon runs a
 * scripted entry from off the left of the camera and then hands control to Update. Update steers
 * toward a random point near the camera and picks a new one on arrival or every half second.
 * DeactivateDragon runs a scripted two-leg exit and then hides the object. Init must run first,
 * because every phase reads the transforms it caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
    public class DragonController : MonoBehaviour {
        [SerializeField]
        private float flySpeed = 3;
        private float currentSpeed;
        Transform trans;

        [SerializeField]
        float currentRotateSpeed = 10f;
        Vector3 target;
        [SerializeField]
        float timeToReachTarget = 0.5f;
        [SerializeField]
        float disapearY;

        Transform camTrans;

        #region INIT
        /// <summary>
        /// Handles are kept so DeactivateDragon can stop the entry, and so a second exit request is
        /// ignored while one is already running.
        /// </summary>
        private IEnumerator appearCoroutine;
        private IEnumerator disappearCoroutine;

        public void Init() {
            trans = transform;
            camTrans = ComponentCacher.Instance.CameraTrans;
            // Unparented so the dragon moves in world space, apart from whatever it was attached
            // to.
            trans.parent = null;
            GetComponentInChildren<TrailRenderer>().sortingLayerName = "Main";
            GetComponentInChildren<TrailRenderer>().sortingOrder = 2;
        }
        #endregion

        public void ActivateDragon() {
            gameObject.SetActive(true);
            appearCoroutine = DoDragonAppearCoroutine();
            StartCoroutine(appearCoroutine);
        }

        IEnumerator DoDragonAppearCoroutine() {
            // Disabling the component stops Update, so its steering does not fight this coroutine.
            // The coroutine keeps running and drives the position directly.
            enabled = false;
            // For example, a player speed of 10 gives a flySpeed of 4.5, which later scales every
            // roaming speed.
            flySpeed = ComponentCacher.Instance.PlayerMovement.currentSpeed * 0.45f;
            trans.position = new Vector3(camTrans.position.x - 7, disapearY / 1.3f, 0);
            target = new Vector3(camTrans.position.x + 10, -disapearY / 4, 0);
            currentSpeed = 30;
            while (RangeToTarget() > 0.5f) {
                MoveToTarget();
                yield return null;
            }
            FindTarget();
            enabled = true;
            appearCoroutine = null;
        }

        public void DeactivateDragon() {
            // Nothing to do when the object is already hidden, since a coroutine cannot be started
            // on an inactive object.
            if (!gameObject.activeSelf) {
                return;
            }
            if (appearCoroutine != null) {
                StopCoroutine(appearCoroutine);
            }
            // Only one exit runs at a time; repeated calls while it runs are ignored.
            if (disappearCoroutine == null) {
                disappearCoroutine = DoDragonDisapearCoroutine();
                StartCoroutine(disappearCoroutine);
            }
        }

        IEnumerator DoDragonDisapearCoroutine() {
            enabled = false;
            target = new Vector3(camTrans.position.x, -disapearY / 4, 0);
            // Speed is proportional to distance, so this straight leg takes about 1 / flySpeed
            // seconds whatever its length.
            currentSpeed = flySpeed * RangeToTarget();
            while (RangeToTarget() > 0.3f) {
                MoveToTarget();
                yield return null;
            }
            // The second leg aims 20 units right of the camera at disapearY height, at a fixed
            // speed of 25.
            target = new Vector3(camTrans.position.x + 20, disapearY, 0);
            currentSpeed = 25;
            while (RangeToTarget() > 0.3f) {
                MoveToTarget();
                yield return null;
            }
            yield return new WaitForSeconds(1);
            enabled = true;
            // Re-enabled before hiding, so the component starts enabled the next time the object
            // is shown.
            gameObject.SetActive(false);
            disappearCoroutine = null;
        }

        void Update() {
            LookAtPos();
            // Translate works in local space, so the dragon moves along its facing, which
            // LookAtPos turns toward the target. The path therefore curves instead of running
            // straight.
            trans.Translate(Vector3.right * currentSpeed * Time.deltaTime);
            if (RangeToTarget() < 0.5f) {
                FindTarget();
                return;
            }


            // Forces a new target after 0.5 s, even if the curving path has not reached the
            // current one.
            timeToReachTarget -= Time.deltaTime;
            if (timeToReachTarget < 0) {
                FindTarget();
            }
        }

        void MoveToTarget() {
            trans.position = Vector3.MoveTowards(trans.position, target, currentSpeed * Time.deltaTime);
        }
        /// <summary>
        /// Distance in the XY plane only; z is ignored.
        /// </summary>
        float RangeToTarget() {
            Vector3 range = new Vector3(target.x - trans.position.x, target.y - trans.position.y, 0);
            return range.magnitude;
        }
        void FindTarget() {
            // The target lies from 2 left to 12 right of the camera, and from 3 below to 4 above
            // it. Speed is flySpeed times distance, e.g. 4.5 × 6 = 27 units per second.
            target = new Vector3(camTrans.position.x + Random.Range(-2f, 12f), camTrans.position.y + Random.Range(-3f, 4f), 0);
            currentSpeed = flySpeed * RangeToTarget();
            timeToReachTarget = 0.5f;
        }

        void LookAtPos() {
            Vector3 dif = new Vector3(target.x - trans.position.x, target.y - trans.position.y, 0);
            // Atan2 gives the direction's angle in degrees, e.g. 90 for a target straight up.
            // Rotating by it about z points the local right axis at the target.
            float rotateDegree = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
            Quaternion toRot = Quaternion.AngleAxis(rotateDegree, Vector3.forward);

            trans.rotation = Quaternion.Slerp(trans.rotation, toRot, Time.deltaTime * currentRotateSpeed);
        }
    }
}
