namespace Gameplay
{
	/// <summary>
	/// Boss movement speeds in units per second, one per kind of move.
	/// </summary>
	[System.Serializable]
	public class BossSpeed
	{
		public float appear;
		public float idle;
		public float accost;
	}
}
