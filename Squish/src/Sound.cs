using System.Media;

namespace Squish
{
	/// <summary>
	/// A sound file, played without blocking the window.
	/// </summary>
	public class Sound
	{
		private SoundPlayer mPlayer;

		public Sound(string fileName)
		{
			mPlayer = new SoundPlayer(fileName);
		}

		public void Play()
		{
			mPlayer.Play();
		}
	}
}
