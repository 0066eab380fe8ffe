/*
 * A bar the player can latch onto. It turns white on Awake and yellow once Catch is called.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public Rigidbody2D CatchPoint;

    [SerializeField]
    private SpriteRenderer sprite;

    private void Awake()
    {
        sprite.color = Color.white;
    }

    public void Catch()
    {
        sprite.color = Color.yellow;
    }
}
