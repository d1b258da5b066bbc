/*
 * Gives consumables a UnityEvent to raise, either without a parameter or carrying a T.
 */
using UnityEngine.Events;

namespace Environment
{
    public abstract class Consumable : ConsumableBase
    {
        public UnityEvent consumeEvent;
    }

    public abstract class Consumable<T> : ConsumableBase
    {
        public UnityEvent<T> consumeEvent;
    }
}
