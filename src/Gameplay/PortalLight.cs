/*
 * Wraps a moving light sideways: once its local x drops below -offsetScreen it jumps to
 * +offsetScreen, keeping y and z.
 */
using UnityEngine;

namespace Gameplay
{
	public class PortalLight : MoveRotation
	{
		public float offsetScreen;


		protected override void Update()
		{
			base.Update();
			if(trans.localPosition.x < -offsetScreen)
			{
				trans.localPosition = new Vector3(offsetScreen, trans.localPosition.y, trans.localPosition.z);
			}
		}
	}
}
