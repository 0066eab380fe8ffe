/*
 * Turns its object two degrees about its local z axis every frame.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    static readonly Vector3 r = new Vector3(0, 0, -2);

    void Update()
    {
        transform.Rotate(r);
    }
}
