/*
 * Animates one named member of an element by linear interpolation between key frames, parsed from
 * a string of space-separated value@frame tokens.
 */
using System.Collections.Generic;
using System.Linq;
using ALBELOR.Sys;
using Newtonsoft.Json;

namespace ALBELOR.AV.Animation
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AnimationProperty
	{
		[JsonConstructor]
		private AnimationProperty()
		{
		}

		public AnimationProperty(string name, string keyframes)
		{
			Name = name;
			KeyFrames = KeyFramesFromString(keyframes);
		}

		public string Name;
		private List<KeyFrame> KeyFrames = new List<KeyFrame>();

		/// <summary>
		/// Tokens without a usable '@' are dropped, including the empty tokens left by repeated
		/// spaces. The rest are sorted by frame index.
		/// </summary>
		public static List<KeyFrame> KeyFramesFromString(string s)
		{
			return s
				   .Split(' ')
				   .Select(KeyFrame.FromString)
				   .Where(kf => kf != null)
				   .OrderBy(kf => kf.FrameIndex)
				   .ToList();
		}

		/// <summary>
		/// pos in 0..1 spans the first to the last key frame. For example, keys 0@0 and 100@10 at
		/// pos 0.25 give frame 2.5 and value 25. This needs at least one key frame, and pos in 0..1
		/// so that both neighbor searches find a key.
		/// </summary>
		internal void Animate(Element element, float pos)
		{
			int startFrame = KeyFrames[0].FrameIndex;
			int endFrame = KeyFrames[KeyFrames.Count - 1].FrameIndex;
			float frame = startFrame + (endFrame - startFrame) * pos;
			KeyFrame kf1 = KeyFrames.FindLast(keyframe => keyframe.FrameIndex <= frame);
			KeyFrame kf2 = KeyFrames.Find(keyframe => keyframe.FrameIndex >= frame);
			float v;
			float vpos = frame - kf1.FrameIndex;
			float vlen = kf2.FrameIndex - kf1.FrameIndex;
			float v1 = kf1.Value;
			float v2 = kf2.Value;
			// Equal neighbor indices mean an exact key hit or a single key, so the division is
			// skipped.
			if (vlen == 0) v = v1;
			else v = v1 + (v2 - v1) * vpos / vlen;

			Latebound.SetValue(element, Name, v);
		}
	}
}
