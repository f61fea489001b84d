/*
 * Each frame, moves the object along moveRotation scaled by moveSpeed, in local space, because
 * Translate defaults to Space.Self.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class MoveRotation : MonoBehaviour
    {
        public float moveSpeed;
        public Vector3 moveRotation;
        protected Transform trans;

        protected virtual void Awake()
        {
            trans = transform;
        }
        protected virtual void Update()
        {
            trans.Translate(moveRotation * moveSpeed * Time.deltaTime);
        }
    }
}
