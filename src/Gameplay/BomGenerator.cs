/*
 * Drops pooled bomb objects at this generator's position and offers camera-shake and
 * explosion-sound methods, which the comment above ShakeOnExplosion marks as called from
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class BomGenerator : MonoBehaviour
    {
        private CamFollow camFollow;
        public List<GameObject> listBom = new List<GameObject>();
        private void Awake()
        {
            for (int i = 0; i < listBom.Count; i++)
            {
                // Unparents each bomb so that, once placed, it no longer follows this object's
                // movement.
                listBom[i].transform.parent = null;
            }
            camFollow = ComponentCacher.Instance.CamFollow;
        }
        public void FallABom()
        {
            
            // Reuses the first inactive bomb; if every bomb is active, nothing falls.
            for (int i = 0; i < listBom.Count; i++)
            {
                if (!listBom[i].activeSelf)
                {
                    listBom[i].transform.position = transform.position;
                    listBom[i].SetActive(true);
                    return;
                }
            }
        }
        //call to animation
        public void ShakeOnExplosion()
        {
            camFollow.ShakeOnHit();
        }

        public void MakeExplosionSound()
        {
            SoundManager.Instance.MakeSFXBossSound(3,2);
        }
    }
}
