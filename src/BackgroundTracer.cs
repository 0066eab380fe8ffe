using UnityEngine;

/// <summary>
/// Keeps the background level with the tracer (the camera rig) it follows in x.
/// </summary>
public class BackgroundTracer : MonoBehaviour
{
    [SerializeField]
    Transform tracer;

    public void AdjustPosition()
    {
        var pos = transform.position;
        pos.x = tracer.position.x;
        transform.position = pos;
    }
}
