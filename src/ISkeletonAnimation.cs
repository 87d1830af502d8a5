/*
 * Exposes a Skeleton, a LateUpdate method and three bone-update events whose handlers receive an
 * ISkeletonAnimation.
 */
using Spine;

public interface ISkeletonAnimation {
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;

	void LateUpdate ();

	Skeleton Skeleton { get; }
}

public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);
