/*
 * Moves a projectile fired by an enemy. The bullet transform is detached from its owner.
 * LookAtPlayer places it at the owner's position plus offsetLocal, aims it once at the player plus
 * offsetPlayerTarget, and enables it. Update then moves it in a straight line and, once it is more
 * than 10 units left of the camera, hides the bullet and disables this component. Calling
 * LookAtPlayer again re-enables both to fire it anew.
 */
using UnityEngine;

namespace Gameplay
{
    public class Enemy5Bullet : MonoBehaviour
    {
        private Transform trans;
        public Transform transBullet;
        private Transform playerTrans;

        private Vector3 playerDirection;          // direction of bullet to player
        private Transform cameraTrans;

        public float speed;

        public Vector3 offsetLocal;               // offset position of bullet
        public Vector2 offsetPlayerTarget = new Vector2(3.5f, 0.7f);

        void Awake()
        {
            trans = transform;
            // Unparented so the owner's later movement does not drag the bullet along.
            transBullet.parent = null;
            playerTrans = ComponentCacher.Instance.PlayerTrans;
            cameraTrans = ComponentCacher.Instance.CameraTrans;
        }

        void Update()
        {
            MoveToPlayer();

            if (transBullet.position.x < cameraTrans.position.x - 10f) {
                transBullet.gameObject.SetActive(false);
                // Disabling the component stops Update, so a hidden bullet does no work until
                // LookAtPlayer fires it again.
                enabled = false;
            }
        }

        /// <summary>
        /// Repeats the Awake setup for callers that need the references refreshed.
        /// </summary>
        public void CacheComponents()
        {
            transBullet.parent = null;
            playerTrans = ComponentCacher.Instance.PlayerTrans;
            cameraTrans = ComponentCacher.Instance.CameraTrans;
        }

        public void LookAtPlayer()
        {
            // Keeps the bullet's own z and takes only x and y from the owner plus offset.
            transBullet.position = new Vector3(trans.position.x + offsetLocal.x, trans.position.y + offsetLocal.y, transBullet.position.z);
            // Zero rotation makes the local axes used by Translate line up with world axes, so the
            // aimed direction holds.
            transBullet.eulerAngles = Vector3.zero;

            // target at player (playerTrans + offsetPlayerTarget)
            playerDirection = new Vector3(playerTrans.position.x - transBullet.position.x + offsetPlayerTarget.x, 
                playerTrans.position.y - transBullet.position.y + offsetPlayerTarget.y, 0f);
            // (target at player / distance) * 5f 
            playerDirection = playerDirection.normalized * 5f;

            transBullet.gameObject.SetActive(true);
            enabled = true;
        }

        private void MoveToPlayer()
        {
            transBullet.Translate(playerDirection * speed * Time.deltaTime);
        }
    }
}
