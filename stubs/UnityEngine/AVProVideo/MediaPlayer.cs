// Stand-in for AVPro Video's MediaPlayer: no video plays, so playback is finished at once.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaControl
	{
		bool IsFinished();
	}

	public class MediaPlayer : MonoBehaviour
	{
		class Finished : IMediaControl
		{
			public bool IsFinished()
			{
				return true;
			}
		}

		public IMediaControl Control = new Finished();
	}
}
