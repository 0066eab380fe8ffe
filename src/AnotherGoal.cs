using UnityEngine;

/// <summary>
/// A hidden goal: landing on it saves UnlockKey = 1, which unlocks a skin.
/// </summary>
public class AnotherGoal : MonoBehaviour
{
    public string UnlockKey;
}
