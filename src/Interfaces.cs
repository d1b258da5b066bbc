using System.Collections;

/*
 * some interfaces :)
 */
public interface IMovable
{
    public float MoveSpeed { get; set;}

    public int Acceleration { get; set;}

    public float JumpForce { get; set; }

    /// <summary>
    /// Implement move via an overridal of the FixedUpdate() method :)
    /// </summary>
    public void Move();
    /// <summary>
    /// Make sure this is a coroutine and utilise WaitUntil(grounded == true) to determine when it should be finished
    /// </summary>
    public IEnumerator Jump();
}

public interface IDamageable
{
    public int Hitpoints { get; set; }
}
