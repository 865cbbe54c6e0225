/// <summary>
/// Integer MessageKit IDs grouped by hundreds: setup, beats, buttons and game end. screenShake
/// carries two floats, amplitude then duration.
/// </summary>
public class Messages {
    public const int playerJoined = 0;
    public const int startGame = 1;
    public const int screenShake = 2;
    public const int minorBeat = 100;
    public const int majorBeat = 101;
    public const int darkButtonPressed = 200;
    public const int lightButtonPressed = 201;
    public const int lightTeamWins = 300;
    public const int darkTeamWins = 301;
    public const int drawGame = 302;
}
