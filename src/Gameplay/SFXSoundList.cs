namespace Gameplay
{
	/// <summary>
	/// Indexes into SoundManager.asSFXUI, the menu sound list also used by the gameplay screens:
	/// 0 refused, 1 unlock or buy.
	/// </summary>
	public static class SFXSoundList
	{
		public const int DENIEDBUTTON = 0;
		public const int CLAIMBUTTON = 1;
	}
}
