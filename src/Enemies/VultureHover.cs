/*
 * Forwards each call to Hover on to every listener of hoverEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Enemies
{
    public class VultureHover : MonoBehaviour
    {
        public UnityEvent hoverEvent;

        public void Hover()
        {
            hoverEvent.Invoke();
        }
    }
}
