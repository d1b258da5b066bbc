/*
 * Moves a transform along an arc from startPos to endPos. Time runs from 0 to 1, and the peak sits
 * height above the straight line at the midpoint.
 */
using UnityEngine;

namespace Enemies
{
    public class Parabola
    {
        private float height;
        public Parabola(float height) {
            this.height = height;
        }

        public void Move(Transform target, Vector3 startPos, Vector3 endPos, float time) {
            var x = startPos.x + (endPos.x - startPos.x) * time;
            // With u = |0.5 - t| / 0.5, the offset is height·(1 - u²). Example: height 2 and t
            // 0.25 give u 0.5 and an offset of 1.5; z is always 0.
            var y = startPos.y + (endPos.y - startPos.y) * time
                + height * (1 - Mathf.Abs(0.5f - time) / 0.5f * (Mathf.Abs(0.5f - time) / 0.5f));
            target.position = new Vector3(x, y, 0);
        }
    }
}
