/*
 * Swaps a Spine character's skeleton data at runtime and rebuilds its renderer, optionally
 * changing the Unity animator controller and clearing pending triggers. The short overload passes
 * no animator, so it only swaps and reloads the skeleton.
 */
using UnityEngine;
using Spine.Unity;
using Gameplay;

/// <summary>
/// Class to load an animation
/// </summary>
public class PlayerAnimationLoader
{
	/// <summary>
	/// Load the character animation.
	/// </summary>
	/// <param name="skeletonAnimator">Skeleton animator.</param>
	/// <param name="skeletonDataAsset">Skeleton data.</param>
	public static void LoadCharacterAnimation(SkeletonAnimator skeletonAnimator, SkeletonDataAsset skeletonDataAsset, string[] triggersToReset)
	{
		LoadCharacterAnimation (null, skeletonAnimator, null, skeletonDataAsset, triggersToReset);
	}
	/// <summary>
	/// Load the character animation.
	/// </summary>
	/// <param name="skeletonAnimator">Skeleton animator.</param>
	/// <param name="skeletonDataAsset">Skeleton data.</param>
	public static void LoadCharacterAnimation(Animator animator, SkeletonAnimator skeletonAnimator, RuntimeAnimatorController runtimeAnimatorController, SkeletonDataAsset skeletonDataAsset, string[] triggersToReset)
	{
		// The new data asset is assigned before the reload so the renderer rebuilds from it.
		skeletonAnimator.skeletonDataAsset	= skeletonDataAsset;
		if(runtimeAnimatorController != null)
			animator.runtimeAnimatorController = runtimeAnimatorController;
		// Clearing the listed triggers keeps any set for the previous character from firing after
		// the swap; a null animator or list skips this step.
		ResetAllTriggers (animator, triggersToReset);
		ReloadSkeletonRenderer (skeletonAnimator);
	}

	private static void ResetAllTriggers(Animator animator, string[] triggersToReset)
	{
		if(triggersToReset == null || animator == null)
			return;
		for(int i = 0; i < triggersToReset.Length; ++i)
		{
			animator.ResetTrigger (triggersToReset [i]);
		}
	}

	private static void ReloadSkeletonRenderer(SkeletonRenderer skeletonrenderer)
	{
		if(skeletonrenderer.skeletonDataAsset != null)
		{
			foreach	(AtlasAsset asset in skeletonrenderer.skeletonDataAsset.atlasAssets)
			{
				if(asset != null)
					asset.Reset	();
			}
			skeletonrenderer.skeletonDataAsset.Reset ();
		}
		// Each non-null atlas asset and the data asset are reset before Initialize(true) rebuilds
		// the renderer from them.
		skeletonrenderer.Initialize (true);
	}
}
