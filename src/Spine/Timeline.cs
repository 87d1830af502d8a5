namespace Spine {
	/// <summary>
	/// Event firing uses a window that excludes lastTime and includes time, so consecutive calls
	/// that reuse the previous time fire each event once, and equal times fire none.
	/// </summary>
	public interface Timeline {
		/// <summary>Sets a time in the animation for the specified skeleton pose, triggering events it owns.</summary>
		/// <param name="skeleton">Will be modified unless <code>alpha</code> is 0 (no changes).</param>
		/// <param name="lastTime">Any event timelines will fire for events &gt; <code>lastTime</code> and &lt;= <code>time</code></param>
		/// <param name="time">Seconds the skeleton pose should represent for the polled value from the timeline.</param>
		/// <param name="events">Any fired events are added to this list.</param>
		/// <param name="alpha">
		/// 0 results in no changes to the pose.
		/// 0 &lt; alpha &lt; 1 results in a possibly partial or distorted affect on the pose (not pure interpolation).
		/// 1 results in the timeline value being set ignoring whatever the pose was previously.
		/// </param>
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
