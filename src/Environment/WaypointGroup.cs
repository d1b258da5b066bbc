/*
 * Collects the waypoints under this object and adds up the straight-line distances between
 * consecutive ones into mDistance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Environment
{
    public class WaypointGroup : MonoBehaviour
    {
        // Waypoints that legally exclude the parent game object.
        public List<Transform> mWaypoints;
        public float mDistance;

        private void Awake()
        {
            // if this object has children
            if (transform.childCount != 0)
            {
                // GetComponentsInChildren also returns this transform, so it is removed here.
                // Without children, the list set in the inspector is kept.
                mWaypoints = GetComponentsInChildren<Transform>().ToList();
                mWaypoints.Remove(transform);
            }

            for (var i = 1; i < mWaypoints.Count; i++)
            {
                // For example, points at (0,0), (3,4) and (3,0) give 5 + 4 = 9.
                mDistance += ((Vector2)mWaypoints[i - 1].position - (Vector2)mWaypoints[i].position).magnitude;
            }
        }
        
        private void OnDrawGizmos()
        {
        }
    }
}
