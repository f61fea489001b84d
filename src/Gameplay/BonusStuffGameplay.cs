/*
 * Holds a list of bonuses and raises the static plusTheBonus event for them at this object's
 * position, leaving what a bonus does to the subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using Gameplay;

namespace Gameplay
{
	public class BonusStuffGameplay : MonoBehaviour
	{
		public List<BonusUnit> listBonusThings = new List<BonusUnit>();
		private Transform trans;
		public delegate void PlusTheBonus(BonusUnit unit, Vector3 position);
		public static event PlusTheBonus plusTheBonus;

		void Awake()
		{
			trans = transform;
		}

		/// <summary>
		/// Plus all the bonuses.
		/// </summary>
		public void PlusAllBonus()
		{
			for (int i = 0; i < listBonusThings.Count; i++)
			{
				plusTheBonus(listBonusThings[i], trans.position);
			}
		}

		/// <summary>
		/// Plus only the first bonus.
		/// </summary>
		public void BonusNShowTextMesh()
		{
	        // Expects at least one bonus in the list.
	        plusTheBonus(listBonusThings[0], trans.position);
		}

	}
}
