/*
 * Drives one shadow clone: ShadowAttack places it 2 units left of an enemy, shows it and triggers
 * one of two attack animations.
 */
using UnityEngine;

namespace Gameplay
{
	public class TheShadowController : MonoBehaviour
	{
		private Animator anim;
		private Transform trans;

		private int atkClip1 = Animator.StringToHash("Atk1");
		private int atkClip2 = Animator.StringToHash("Atk2");

		public void CacheComponent()
		{
			this.anim = this.GetComponent<Animator> ();
			this.trans = this.transform;
		}

		public void DeactiveClone()
		{
			this.gameObject.SetActive (false);
		}

		public void ShadowAttack(Transform enemyTrans)
		{
			this.trans.position = new Vector3 (enemyTrans.position.x - 2f, enemyTrans.position.y, 0f);
			this.gameObject.SetActive (true);
			this.CorountineShadowAttack ();
		}

		public void CorountineShadowAttack()
		{
			// Range(1, 3) on ints yields 1 or 2, and the pick is also written to the shared
			// StickmanController.BladeNumber.
			StickmanController.BladeNumber = Random.Range (1, 3);
			switch (StickmanController.BladeNumber) {
			case 1:
				this.anim.SetTrigger (this.atkClip1);
				break;
			case 2: 
				this.anim.SetTrigger (this.atkClip2);
				break;
			default:
				break;
			}
		}
	} 
}
