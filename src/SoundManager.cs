using UnityEngine;

/// <summary>
/// The game's sound effects, one AudioSource each.
/// </summary>
public class SoundManager : AutoCreateSingletonMonoBehaviour<SoundManager>
{
    public AudioSource GetStar;
    public AudioSource Release;
    public AudioSource Kaze;
    public AudioSource Success;
    public AudioSource GameClear;
}
