/// <summary>
/// Carries the game type across scene reloads: callers set NextGame before reloading, and Drain in
/// Game.Awake copies it into CurrentGame.
/// </summary>
public static class GameDecider {
    static GameType gameType;

    public static GameType CurrentGame {
        get {
            return gameType;
        }
        private set {
            gameType = value;
        }
    }
    public static GameType NextGame { private get; set; }

    public static void Drain() {
        CurrentGame = NextGame;
    }
}
