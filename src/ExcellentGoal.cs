/*
 * Any 2D trigger entry marks the goal excellent, then hides this zone.
 */
using UnityEngine;

public class ExcellentGoal : MonoBehaviour
{
    [SerializeField]
    Goal goal;

    void OnTriggerEnter2D(Collider2D collision)
    {
        goal.Excellent();
        gameObject.SetActive(false);
    }
}
