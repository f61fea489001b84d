/*
 * Moves one pooled blade of BigBladeFallSkill. FallDown places it above and ahead of the camera,
 * and Update moves it until it drops below groundY. It then reports the landing, turns its
 * collider off 0.1 s later and stops moving. DeactiveOnPassScreen hides the object once the camera
 * has left it 10 units behind.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
	public class FallBlade : MonoBehaviour
	{
		public float fallSpeed;
		public float groundY;
		private Transform trans;
		private Transform cameraTrans;
		private CamFollow camFollow;
		private BoxCollider2D box2D;
		private BigBladeFallSkill bigBladeSkill;

		public void CacheComponent(BigBladeFallSkill bigBladeSkill)
		{
			this.bigBladeSkill = bigBladeSkill;
			this.trans = this.transform;
			this.cameraTrans = ComponentCacher.Instance.CameraTrans;
			this.camFollow = ComponentCacher.Instance.CamFollow;
			this.box2D = this.GetComponent<BoxCollider2D> ();
			this.trans.parent = null;
		}

		private void Update()
		{
			// Translate defaults to local space, so the direction of travel comes from the blade's
			// rotation.
			this.trans.Translate (Vector3.right * this.fallSpeed * Time.deltaTime);

			if (this.trans.position.y < this.groundY) {
				this.camFollow.ShakeOnHit ();
				bigBladeSkill.GenerateDirEffect (this.trans.position.x);
				this.Invoke ("DeactiveBox2D", 0.1f);
				this.enabled = false;
			}
		}

		private void DeactiveBox2D()
		{
			this.box2D.enabled = false;
		}

		private void OnEnable()
		{
			this.StartCoroutine (this.DeactiveOnPassScreen ());
		}

		private IEnumerator DeactiveOnPassScreen()
		{
			// Checked every 0.3 s rather than every frame, so the blade can stay active up to that
			// long after passing the limit.
			while (this.trans.position.x > this.cameraTrans.position.x - 10f) {
				yield return new WaitForSeconds (0.3f);
			}

			this.gameObject.SetActive (false);
		}

		public void FallDown()
		{
			this.trans.position = new Vector3 (this.cameraTrans.position.x + 3f,
				this.cameraTrans.position.y + 5f,
				0f);
			
			StickmanController.BladeNumber = Random.Range (1, 3);
			StickmanController.isStrikeHit = true;
			this.gameObject.SetActive (true);
			// Landing disabled both this component and the collider, so both are turned back on
			// for reuse.
			this.enabled = true;
			this.box2D.enabled = true;
		}
	}
}
