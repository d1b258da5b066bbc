/*
 * Adds an abstract Consume step to interactable objects.
 */
namespace Environment
{
    public abstract class ConsumableBase : InteractableBase
    {
        public abstract void Consume();
    }
}
