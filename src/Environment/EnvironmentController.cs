/*
 * Calls OnLevelReset on every Environmental in its list. Those objects add themselves in OnEnable
 * and remove themselves in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Environment
{
    public class EnvironmentController : MonoBehaviour
    {
        public List<Environmental> environmentals;

        public void ResetLevelEnvironment()
        {
            foreach (var environmental in environmentals)
            {
                environmental.OnLevelReset();
            }
        }
    }
}
