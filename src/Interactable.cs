/*
 * Shows an interaction prompt canvas while any 2D collider overlaps this object's trigger and
 * hides it otherwise. Concrete subclasses implement Interact, and the generic variants only add a
 * UnityEvent taking zero to four arguments for them to raise.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class InteractableBase : MonoBehaviour
{
    public Canvas interactText;

    public abstract void Interact();

    /// <summary>
    /// There is no tag or layer check, so any collider entering the trigger shows the prompt.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        interactText.enabled = true;
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        interactText.enabled = false;
    }

    protected void Awake()
    {
        interactText.enabled = false;
    }
}

public abstract class Interactable : InteractableBase
{
    public UnityEvent interactionEvent;
}

public abstract class Interactable<T0> : InteractableBase
{
    public UnityEvent<T0> interactionEvent;
}

public abstract class Interactable<T0,T1> : InteractableBase
{
    public UnityEvent<T0,T1> interactionEvent;
}

public abstract class Interactable<T0,T1,T2> : InteractableBase
{
    public UnityEvent<T0,T1,T2> interactionEvent;
}

public abstract class Interactable<T0,T1,T2,T3> : InteractableBase
{
    public UnityEvent<T0,T1,T2,T3> interactionEvent;
}
