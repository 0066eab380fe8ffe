/// <summary>
/// What a scene load plays: the title (the default, so a fresh launch opens on it), a level at
/// once, or the daily challenge.
/// </summary>
public enum GameType
{
    Home,
    Normal,
    Challenge
}
