namespace Spine {
	/// <summary>
	/// Keys are stored as [time, angle] pairs, so frames holds twice frameCount values.
	/// </summary>
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames;

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			frames = new float[frameCount << 1];
		}

		/** Sets the bone index that will be modified. */
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/** The time and angle of each key frame. */
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/** Sets the time and angle of the specified keyframe. */
		public void SetFrame (int frameIndex, float time, float angle) {
			// Example: keyframe 3 uses slots 6 and 7.
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		/** Applies the timeline to the pose. */
		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first key the bone is left unchanged.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			// Past the last key the bone turns toward setup rotation plus the last angle. The
			// difference is wrapped into [-180, 180], so a difference of 350 becomes -10.
			if (time >= frames[frames.Length - 2]) {
				// Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180) // Rotate counter clockwise?
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);
			float lastFrameValue = frames[frame - 1];
			float frameTime = frames[frame];
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			// (frame >> 1) - 1 is the previous key's index. percent is clamped to 0..1 before the
			// curve is applied.
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// The wrap makes the key-to-key turn take the short arc: 170 to -170 turns +20, not
			// -340.
			float amount2 = frames[frame + FRAME_VALUE] - lastFrameValue;
			while (amount2 > 180) // Rotate counter clockwise?
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			amount2 = bone.data.rotation + (lastFrameValue + amount2 * percent) - bone.rotation;
			while (amount2 > 180) // Rotate counter clockwise?
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			// alpha 1 applies the full change and 0.5 applies half of it.
			bone.rotation += amount2 * alpha;
		}
	}
}
