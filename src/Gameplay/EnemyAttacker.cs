/*
 * Sends this enemy's damage value to every subscriber of the static hitPlayer event when
 * MakeDamage is called; with no subscribers the call does nothing.
 */
using UnityEngine;

namespace Gameplay
{
    public class EnemyAttacker : MonoBehaviour
    {
        public delegate void HitPlayer(int eDamage);
        public static event HitPlayer hitPlayer;

        [SerializeField]
        private int eDamage = 1;

        public void MakeDamage()
        {
            if (hitPlayer != null)
                hitPlayer(eDamage);
        }
    }
}
