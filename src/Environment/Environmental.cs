/*
 * Base class for level objects that reset. Each one finds the EnvironmentController in Awake and
 * stays in its list only while enabled, so a level reset reaches only active objects.
 */
using UnityEngine;

namespace Environment
{
    public abstract class Environmental : MonoBehaviour
    {
        public Vector2 startPosition;
        public EnvironmentController controller;

        public abstract void OnLevelReset();

        protected void Awake()
        {
            controller = FindFirstObjectByType<EnvironmentController>();
        }

        protected void OnEnable()
        {
            controller.environmentals.Add(this);
        }

        protected void OnDisable()
        {
            controller.environmentals.Remove(this);
        }
    }
}
