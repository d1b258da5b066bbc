/*
 * A kossu bottle. Interacting consumes it: it hands itself on through consumeEvent (to the
 * KossuKontainer) and leaves the level.
 */
using Environment;

namespace AlbinBehaviour
{
    public class DateVatten : Consumable<DateVatten>
    {
        public override void Interact()
        {
            Consume();
        }

        public override void Consume()
        {
            interactText.enabled = false;
            consumeEvent.Invoke(this);
            gameObject.SetActive(false);
        }
    }
}
