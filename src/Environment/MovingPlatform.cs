/*
 * Moves a platform back and forth along a WaypointGroup, turning around at each end. Every arrival
 * raises targetReached, and the parent PlatformGroupController answers by pausing this platform
 * until all platforms in the group have arrived. The group also sets speedMultiplier from path
 * lengths. Bodies that touch the platform are parented to it so they ride along, and they get a
 * push in the travel direction when they leave.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Environment
{
    public class MovingPlatform : MonoBehaviour
    {
        public WaypointGroup waypoints;
        private int _waypointIdx;
        public float speed;

        public float speedMultiplier;
        
        public PlatformGroupController controller;
        public bool isAtTarget;

        public bool fromEnd;
        
        private Vector2 direction;

        public UnityEvent<MovingPlatform> targetReached;

        private void Start()
        {
            controller = GetComponentInParent<PlatformGroupController>();

            // A PlatformGroupController must exist on a parent, since its handler is wired here.
            targetReached.AddListener(controller.SynchronizePlatforms);
            Initialise();
        }
        
        private void Initialise()
        {
            // A zero speed would never move the platform and would make the arrival tolerance 0,
            // so it defaults to 2.
            if (speed == 0)
            {
                speed = 2;
            }

            // If the platform is not at the first waypoint, it snaps there and advances.
            // GetNextWaypoint raises targetReached, so the platform starts out flagged as arrived.
            if (!HasReachedTarget(waypoints.mWaypoints[_waypointIdx].transform.position))
            {
                transform.position = waypoints.mWaypoints[_waypointIdx].transform.position;
                GetNextWaypoint();
            }
        }
        private void FixedUpdate()
        {
            ComputeMovement();
        }
        
        private void ComputeMovement()
        {
            // The group controller sets isAtTarget on each arrival and clears it once every
            // platform has arrived, so the platform waits in between.
            if (isAtTarget) return;
            
            var position = (Vector2)transform.position;
            var waypointPosition = (Vector2)waypoints.mWaypoints[_waypointIdx].position;
            var netForce = (waypointPosition - position).normalized;
            
            // Each fixed step moves speed times multiplier times deltaTime. For example, 2 × 0.5 ×
            // 0.02 gives 0.02 units.
            transform.Translate(netForce * (speed * speedMultiplier * Time.deltaTime));

            if (HasReachedTarget(waypointPosition))
            {
                GetNextWaypoint();
            }
        }
        
        private void GetNextWaypoint()
        {
            targetReached.Invoke(this);
            
            // The index turns around at the ends: with three waypoints it goes 0, 1, 2, 1, 0, 1.
            // This needs at least two waypoints, because with one the index would drop to -1.
            if (_waypointIdx == waypoints.mWaypoints.Count - 1)
            {
                fromEnd = true;
            }
            else if (_waypointIdx == 0)
            {
                fromEnd = false;
            }

            if (fromEnd)
            {
                _waypointIdx--;
            }
            else
            {
                _waypointIdx++;
            }
            // direction is kept for the push given in OnCollisionExit2D.
            direction = (waypoints.mWaypoints[_waypointIdx].position - transform.position).normalized;
        }
        
        
        private bool HasReachedTarget(Vector2 pos)
        {
            // The tolerance grows with speed: at speed 2 it is 0.02 units.
            return Vector2.Distance(transform.position, pos) <= (speed * 0.01f);
        }
        
        
        private void OnCollisionEnter2D(Collision2D other)
        {
            // Parenting makes the colliding body follow the platform's Translate.
            other.transform.SetParent(transform);
        }

        // aim is to replicate the behaviour of a platformer, where the speed of the platform
        // is added onto the player when jumping.
        private void OnCollisionExit2D(Collision2D other)
        {
            other.transform.SetParent(null);
            // For example, at speed 2 this adds 0.4 units per second along the current travel
            // direction.
            other.rigidbody.velocity += (0.2f * speed) * direction;
        }
    }
}
