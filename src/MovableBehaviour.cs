/*
 * Base for movers: serialized speed, jump force and acceleration, with subclasses supplying Move
 * and a coroutine-based Jump.
 */
using System.Collections;
using UnityEngine;

public abstract class MovableBehaviour : MonoBehaviour
{
    [SerializeField] protected float moveSpeed;
    [SerializeField] protected float jumpForce;
    [SerializeField] protected float acceleration;

    protected abstract void Move();

    protected abstract IEnumerator Jump();
}
