/*
 * Survives scene loads and, in a coroutine started from Awake, asks each non-null Spine
 * SkeletonDataAsset in the array to build its skeleton data.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
    public class GetSkeletonData : MonoBehaviour
    {

        public Spine.Unity.SkeletonDataAsset[] skeletonDataAsset;

        // Use this for initialization
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(LoadSkeletonData());
        }
       
        IEnumerator LoadSkeletonData()
        {
            for (int i = 0; i < skeletonDataAsset.Length; ++i)
            {
                if (skeletonDataAsset[i] != null)
                {
                    skeletonDataAsset[i].GetSkeletonData(true);
                }
                // Yields even for null entries, so each slot costs one frame.
                yield return null;
            }
        }
    }
}
