/*
 * Moves a single bee that, after Attack, flies in from the right, pauses at idlePos, then dashes
 * left past outScreen and deactivates itself. SetParent puts the bee and its flash effect under
 * the main camera, so all positions are camera-local. SetParent also fills trans, so it must run
 * before Attack.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class LittleBee : MonoBehaviour
    {
        public float idlePos;
        public float outScreen;
        public float speed;
        public float delayToAttack;
        public Animator anim;
        public AudioSource flySound;
        public AudioSource dieSound;
        public Transform flashEffect;
        private Transform trans;
        
        private int atkClip = Animator.StringToHash("Atk");
        private int idleClip = Animator.StringToHash("Idle");

        public void SetParent()
        {
            trans = transform;
            trans.parent = Camera.main.transform;
            flashEffect.parent = Camera.main.transform;
        }

        public void Attack(float height)
        {
            trans.localPosition = new Vector3(10, height, 10);
            gameObject.SetActive(true);
            StartCoroutine(DoAttackCoroutine());
        }

        private IEnumerator DoAttackCoroutine()
        {
            anim.SetTrigger(atkClip);
            if (SoundManager.Instance.soundOn)
                flySound.Play();
            while (trans.localPosition.x > idlePos)
            {
                // The entry flight uses a fixed 20 units per second; speed applies only to the
                // later dash.
                trans.Translate(Vector3.left * 20 * Time.deltaTime);
                yield return null;
            }
            // Snaps exactly to idlePos, since the last frame's step can overshoot it.
            trans.localPosition = new Vector3(idlePos, trans.localPosition.y, trans.localPosition.z);
            yield return new WaitForSeconds(0.1f);
            anim.SetTrigger(idleClip);
            yield return new WaitForSeconds(delayToAttack);
            anim.SetTrigger(atkClip);
            if (SoundManager.Instance.soundOn)
                flySound.Play();
            yield return new WaitForSeconds(0.1f);
            // The flash is placed once, slightly above the bee where the dash starts, and does not
            // follow it.
            flashEffect.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + 0.1f, trans.localPosition.z);
            flashEffect.gameObject.SetActive(true);
            while (trans.localPosition.x > outScreen)
            {
                trans.Translate(Vector3.left * speed * Time.deltaTime);
                yield return null;
            }
            // Deactivating returns the bee to the pool that BeeInvoker scans for inactive bees.
            gameObject.SetActive(false);
        }

        public void MakeBeeDieSound()
        {
            if (SoundManager.Instance.soundOn)
                dieSound.Play();
        }
    }
}
