/*
 * DoMove starts a coroutine that moves this transform toward the target's current position at
 * speed units per second, following it as it moves, until the two positions are equal. Each call
 * starts another mover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class MoveToTarget : MonoBehaviour {
		public Transform target;
		public float speed;

		private Transform trans;

		private void Awake () {
			trans = this.transform;
		}

		public void DoMove () {
			StartCoroutine (MoveCoroutine ());
		}

		IEnumerator MoveCoroutine () {
			while (trans.position != target.position) {
				trans.position = Vector3.MoveTowards (trans.position, target.position, speed * Time.deltaTime);
				yield return null;
			}
		}
	}
}
