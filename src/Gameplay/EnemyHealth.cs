/*
 * Base class for enemy health: it holds the hit and death event arrays that subclasses invoke, and
 * Die is an empty virtual hook.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class EnemyHealth : MonoBehaviour
    {
        public UnityEvent[] ueHitEnemy;
        public UnityEvent[] ueEnemyDie;

        public virtual void Die() {

        }
    }
}
