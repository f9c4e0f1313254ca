/*
 * Maps an audio event type to the audio file that plays for it, as an extension method callable on
 * any AudioEventType value. Each of the twelve handled events has exactly one file, and the
 * mapping is a plain switch, so a newly added event type also needs a case here.
 */
using System;

// (!) Purposely was not created within namespace extensions (so this extension method is available to other files/namespaces without using extensions)

namespace System
{
	public static class AudioEventTypeExtensions
	{
		public static sound.AudioFile ToAudioFile(this sound.AudioEventType type)
		{
			switch(type)
			{
				case sound.AudioEventType.JingleFloorEnd:
					return sound.AudioFile.Jingle_FloorEnd;
				case sound.AudioEventType.JingleGameOver:
					return sound.AudioFile.Jingle_GameOver;
				case sound.AudioEventType.JingleGenerator:
					return sound.AudioFile.Jingle_Generator;
				case sound.AudioEventType.SFXCrash:
					return sound.AudioFile.Sfx_Crash;
				case sound.AudioEventType.SFXFall:
					return sound.AudioFile.Sfx_Fall;
				case sound.AudioEventType.SFXJump:
					return sound.AudioFile.Sfx_Jump;
				case sound.AudioEventType.SFXScore:
					return sound.AudioFile.Sfx_Score;
				case sound.AudioEventType.SFXSink:
					return sound.AudioFile.Sfx_Sink;
				case sound.AudioEventType.SFXStar:
					return sound.AudioFile.Sfx_Star;
				case sound.AudioEventType.SFXWallSlide:
					return sound.AudioFile.Sfx_WallSlide;
				case sound.AudioEventType.SFXWater:
					return sound.AudioFile.Sfx_Water;
				case sound.AudioEventType.SFXZip:
					return sound.AudioFile.Sfx_Zip;
				// Any value without a case, including one cast from an out-of-range integer,
				// throws ArgumentException carrying the value's name.
				default:
					throw new ArgumentException(string.Format("[AudioEventTypeExtensions] Bad AudioEventArg type in ToAudioFile: {0}", type.ToString()));
			}
		}
	}
}
