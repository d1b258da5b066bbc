/*
 * Builds an endless coroutine that runs the callback at once and then again after every interval.
 * It only runs once passed to StartCoroutine, and it never finishes by itself.
 * FollowArc moves a transform along a parabola to an end point over a duration.
 */
using System;
using System.Collections;
using Enemies;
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

        // From where the transform stands to end, dipping to the lowest point of the circle of radius
        // around centre halfway, and ending exactly on end.
        public static IEnumerator FollowArc(this Transform transform, Vector2 centre, float halfRange, Vector2 end,
            float radius, float duration)
        {
            Vector2 start = transform.position;
            var parabola = new Parabola(centre.y - radius - (start.y + end.y) * 0.5f);

            for (var time = 0f; time < duration; time += Time.deltaTime)
            {
                parabola.Move(transform, start, end, time / duration);
                yield return null;
            }

            parabola.Move(transform, start, end, 1f);
        }
    }
}
