//The game's state, kept across scenes.
public static class Global {
    public static bool TutorialShown;
    public static bool MegaMode;
    /// <summary>
    /// Set by the start's scene command before each load: true only when that line contains 2p.
    /// </summary>
    public static bool ModeFor2Players;
    public static bool PlayerIsGrounded;
    public static bool EnemyIsGrounded;
    public static bool End;

    public static int PlayerCharacter;
    public static int EnemyCharacter;
    public static int PlayerPoints;
    public static int EnemyPoints;
}
