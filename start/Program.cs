using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Rewired;
using Prime31.MessageKit;

/// <summary>
/// The console start: loads the main scene and plays it from the commands on standard input, one a
/// line, until it ends.
/// </summary>
public static class Program
{
    static readonly Dictionary<string, (float x, float y)> Directions = new Dictionary<string, (float, float)>
    {
        ["up"] = (0, 1), ["down"] = (0, -1), ["left"] = (-1, 0), ["right"] = (1, 0), ["none"] = (0, 0),
    };

    public static void Main()
    {
        MessageKit.addObserver(Messages.lightTeamWins, () => Console.WriteLine("result: light team wins"));
        MessageKit.addObserver(Messages.darkTeamWins, () => Console.WriteLine("result: dark team wins"));
        MessageKit.addObserver(Messages.drawGame, () => Console.WriteLine("result: draw"));
        MainScene.Load();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0) Execute(line);
        }
    }

    /// <summary>Runs one command: wait SECONDS, P DIRECTION, or a key name (Space, G, P).</summary>
    public static void Execute(string line)
    {
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Loop.Run(seconds);
            var board = BoardLogic.S;
            Console.WriteLine($"t={Time.time:0.00}s state {board.GetComponent<JoinGame>().state}, hearts light {board.leftHearts} dark {board.rightHearts}");
            board.gameObject.SendMessage("PrintGrid");
        }
        else if (words.Length == 2 && int.TryParse(words[0], out int player) && player >= 0 && player < 8 && Directions.TryGetValue(words[1], out var stick))
        {
            // The stick that BoardLogic.GetCurrentInput reads: controller P / 2, the L axes for even P
            // and the R axes for odd P.
            string side = player % 2 == 0 ? "L" : "R";
            ReInput.players.GetPlayer(player / 2).SetAxis(side + "Horizontal", stick.x);
            ReInput.players.GetPlayer(player / 2).SetAxis(side + "Vertical", stick.y);
        }
        else if (words.Length == 1 && Enum.IsDefined(typeof(KeyCode), words[0]))
        {
            Input.Press(Enum.Parse<KeyCode>(words[0]));
        }
        else
        {
            Console.WriteLine($"error: unknown command '{line.Trim()}' (wait SECONDS, P up|down|left|right|none, Space, G, P)");
        }
    }
}
