/*
 * Three enable options numbered 0 to 2, with EnableThenPlay as 1 and IgnoreDisabledState as 2.
 */
namespace AnimationOrTween {
	public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1, IgnoreDisabledState = 2 }
}
