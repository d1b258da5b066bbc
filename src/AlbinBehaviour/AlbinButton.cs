/*
 * Shows or hides the ButtonOn sprite by switching its renderer, leaving the GameObject active.
 */
using UnityEngine;

namespace AlbinBehaviour
{
    public class AlbinButton : MonoBehaviour
    {
        public SpriteRenderer ButtonOn;

        public void Disable()
        {
            ButtonOn.enabled = false;
        }

        public void Enable()
        {
            ButtonOn.enabled = true;
        }
    }
}
