/*
 * A MoveRotation projectile that detaches from its parent when initialised. It aims its movement
 * by setting a z rotation and deactivates once it is more than 8 units right of the main camera.
 */
using UnityEngine;

namespace Gameplay
{
    public class MultiSwordBullet : MoveRotation
    {
        Transform cameraTrans;
        public void InitBullet()
        {
            // Caches trans here so the other setters work even if Unity has not yet run Awake on
            // this object.
            Awake();
            cameraTrans = Camera.main.transform;
            trans.parent = null;
        }
        protected override void Update()
        {
            base.Update();
            if (trans.position.x > cameraTrans.position.x + 8f)
            {
                gameObject.SetActive(false);
            }
        }
        public void SetMoveRotation(Vector3 rot)
        {
            Quaternion rotation = Quaternion.LookRotation(rot);
            trans.rotation = rotation;
            // Only the pitch from LookRotation is kept, negated and moved onto z.
            trans.eulerAngles = new Vector3(0f, 0f, -trans.eulerAngles.x);
        }
        public void SetMoveFrom(Vector3 sourcePosition)
        {
            // The direction runs from sourcePosition to this bullet, with z dropped.
            Vector3 move = new Vector3(trans.position.x - sourcePosition.x, trans.position.y - sourcePosition.y, 0f);
            Quaternion rot = Quaternion.LookRotation(move.normalized);
            trans.rotation = rot;
            trans.eulerAngles = new Vector3(0f, 0f, -trans.eulerAngles.x);
        }
        public void SetPosition(Vector3 pos)
        {
            trans.position = pos;
        }
        public bool IsObjectActive()
        {
            return gameObject.activeSelf;
        }
        public void ActivateGameObject()
        {
            gameObject.SetActive(true);
        }
    }
}
