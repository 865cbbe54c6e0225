// Stand-in for the Rewired gamepad library: each player's stick axes hold what the host set, and
// each player has one joystick that keeps the vibration it was given.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerManager players = new PlayerManager();
    }

    public class PlayerManager
    {
        Dictionary<int, Player> players = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!players.TryGetValue(playerId, out var player)) players[playerId] = player = new Player();
            return player;
        }
    }

    public class Player
    {
        Dictionary<string, float> axes = new Dictionary<string, float>();
        public ControllerHelper controllers = new ControllerHelper();

        public float GetAxis(string actionName) => axes.TryGetValue(actionName, out var value) ? value : 0f;

        /// <summary>Host: holds the stick's axis at this value.</summary>
        public void SetAxis(string actionName, float value) { axes[actionName] = value; }
    }

    public class ControllerHelper
    {
        public List<Joystick> Joysticks = new List<Joystick> { new Joystick() };
    }

    public class Joystick
    {
        public bool supportsVibration = true;
        public float leftMotor, rightMotor;
        public void SetVibration(float leftMotorLevel, float rightMotorLevel) { leftMotor = leftMotorLevel; rightMotor = rightMotorLevel; }
    }
}
