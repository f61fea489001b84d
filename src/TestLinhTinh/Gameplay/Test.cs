/*
 * Flies the object around the camera's view. It picks a random point within 7 units horizontally
 * and 4 vertically of the camera. It turns toward the point and moves along its local right axis
 * at a speed set by the distance when the point was picked. A new point is picked on arrival
 * within 0.5 units, or after 0.5 s.
 */
using UnityEngine;

namespace TestLinhTinh.Gameplay
{
	public class Test : MonoBehaviour 
	{
		private float currentSpeed = 0;

		[SerializeField]
		private float flySpeed = 3f;
		[SerializeField]
		private float timeToReachTarget = 1f;
		[SerializeField]
		private float currentRotateSpeed = 0;

		private Transform trans;
		private Vector3 target;
		private Transform camTrans;


		private void Awake ()
		{
			trans = transform;
			camTrans = Camera.main.transform;

			FindTarget ();
		}

		private void Update ()
		{
			LookAtPos ();	

			// Motion follows the facing direction rather than heading straight at the target, so
			// the path curves while rotation lags.
			trans.Translate (Vector3.right * currentSpeed * Time.deltaTime);

			if (RangeToTarget () < 0.5f)
			{
				FindTarget ();
			}
			else
			{
				timeToReachTarget -= Time.deltaTime;

				if (timeToReachTarget < 0)
				{
					FindTarget ();
				}
			}
		}

		private void MoveToTarget ()
		{
			trans.position = Vector3.MoveTowards (trans.position, target, currentSpeed * Time.deltaTime);
		}

		private float RangeToTarget ()
		{
			// Z is ignored, so this is a 2D distance.
			var range = new Vector3 (target.x - trans.position.x, target.y - trans.position.y, 0);
			return range.magnitude;
		}

		private void FindTarget ()
		{
			target = new Vector3 (camTrans.position.x + Random.Range (-7f, 7f), camTrans.position.y + Random.Range (-4f, 4f), 0);
			// Speed is fixed when the point is picked: a distance of 4 with flySpeed 3 gives 12
			// units per second.
			currentSpeed = flySpeed * RangeToTarget ();
			timeToReachTarget = 0.5f;
		}

		private void LookAtPos ()
		{
			Vector3 direction = new Vector3 (target.x - trans.position.x, target.y - trans.position.y, 0f);
			// Angle from the +x axis, e.g. a direction of (0,1) gives 90 degrees, which turns
			// local right toward the target.
			float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
			Quaternion targetRotation = Quaternion.AngleAxis (angle, Vector3.forward);
			// The blend factor is deltaTime times currentRotateSpeed, so with the default of 0 the
			// rotation never changes.
			trans.rotation = Quaternion.Lerp (trans.rotation, targetRotation, Time.deltaTime * currentRotateSpeed);
		}			
	}
}
