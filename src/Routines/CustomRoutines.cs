/*
 * Builds an endless coroutine that runs the callback at once and then again after every interval.
 * It only runs once passed to StartCoroutine, and it never finishes by itself.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Routines
{
    public static class CustomRoutines
    {
        public static IEnumerator SlowUpdate(this MonoBehaviour gObj, Action callback, float intervalSeconds)
        {
            var yieldInstruction = new WaitForSeconds(intervalSeconds);
            while (true)
            {
                callback();
                yield return yieldInstruction;
            }
        }
    }
}
