/*
 * Coordinates the MovingPlatform children of this object. At Start it scales each platform's speed
 * by its path length divided by the longest path, so every platform covers its route in about the
 * same time. When a platform reports arrival, it is flagged and a coroutine waits until every
 * platform is flagged. That coroutine then clears all the flags so the platforms move on together.
 */
using System.Collections;
using UnityEngine;

namespace Environment
{
    public class PlatformGroupController : MonoBehaviour
    {
        public MovingPlatform[] mPlatforms;
        private void Start()
        {
            mPlatforms = GetComponentsInChildren<MovingPlatform>();
            var max = Mathf.Max(GetAllDistances());
            foreach (var platform in mPlatforms)
            {
                // For example, paths of 10 and 5 give multipliers of 1 and 0.5. If every path has
                // zero length, max is 0 and the result is NaN.
                platform.speedMultiplier = platform.waypoints.mDistance / max;
            }
        }

        public void SynchronizePlatforms(MovingPlatform platform)
        {
            platform.isAtTarget = true;
            StartCoroutine(HoldUntilAllPlatformsHaveReachedTarget());
        }
        
        private IEnumerator HoldUntilAllPlatformsHaveReachedTarget()
        {
            yield return new WaitUntil(() =>
            {
                var all = true;
                for (var i = 0; i < mPlatforms.Length; i++)
                {
                    if (!mPlatforms[i].isAtTarget) all = false;
                }

                return all;
            });

            for (var i = 0; i < mPlatforms.Length; i++)
            {
                mPlatforms[i].isAtTarget = false;
            }
        }

        private float[] GetAllDistances()
        {
            var arr = new float[mPlatforms.Length];

            for (var i = 0; i < mPlatforms.Length; i++)
            {
                arr[i] = mPlatforms[i].waypoints.mDistance;
            }

            return arr;
        }
    }
}
