/*
 * Drives the game end to end through its own input commands and frame loop, then checks board
 * state, object transforms, renderers, audio and posted messages. A fresh test instance resets all
 * eight sticks, reloads the main scene, runs one frame and clears the message log, so each test
 * starts from a new board with nothing counted. Messages are recorded by observers added once, and
 * the helpers read that shared log. Beat waits for the next major beat, Sticks and StartGame feed
 * commands, and Printed captures console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using Rewired;
using Prime31.MessageKit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the start's main scene anew and plays it through the loop, with sticks and keys
/// fed through the start's own commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Message ids in the order they were posted, shared by every test because the observers are
    /// added only once; the instance constructor empties it.
    /// </summary>
    static readonly List<int> posted = new List<int>();

    /// <summary>
    /// Adding the observers here rather than per test keeps exactly one observer per id, so one
    /// post adds one entry to the log.
    /// </summary>
    static GameTests()
    {
        // The foreach variable is a fresh capture on each pass, so each lambda records its own id
        // rather than the last one.
        foreach (int id in new[] { Messages.minorBeat, Messages.majorBeat, Messages.lightTeamWins, Messages.darkTeamWins, Messages.drawGame })
            MessageKit.addObserver(id, () => posted.Add(id));
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    public GameTests()
    {
        // "p none" centres stick p for all eight players, so stick state set by an earlier test
        // does not carry into the new scene.
        for (int p = 0; p < 8; p++) Program.Execute(p + " none");
        MainScene.Load();
        // The first frame lets the new scene's components start before the log is cleared, so
        // anything they post while starting is not counted.
        Loop.Frame();
        posted.Clear();
    }

    static BoardLogic Board => BoardLogic.S;
    static BoardVisuals Visuals => Board.GetComponent<BoardVisuals>();
    static GameObject PlayerObject(int p) => Board.playerList[p].playerObject;
    /// <summary>
    /// Grid cell as (x, y); in the tests "up" lowers y and "left" lowers x.
    /// </summary>
    static (int, int) Cell(int p) => (Board.playerList[p].cur.x, Board.playerList[p].cur.y);
    static int Count(int id) => posted.Count(m => m == id);
    /// <summary>
    /// Returns the first scene component of type T, optionally matched by object name; First throws
    /// when nothing matches.
    /// </summary>
    static T Find<T>(string name = null) where T : Component => Loop.Scene<T>().First(c => name == null || c.gameObject.name == name);
    /// <summary>
    /// All over an empty set is true, so an object with no sprite renderers counts as shown.
    /// </summary>
    static bool Shown(GameObject go) => go.GetComponentsInChildren<SpriteRenderer>().All(r => r.enabled);

    static void Sticks(string commands)
    {
        // Commands are split on commas only, so "5 left,4 up" gives "5 left" and "4 up"; a space
        // after a comma would stay in the command.
        foreach (var command in commands.Split(',')) Program.Execute(command);
    }

    /// <summary>Runs the loop until the next major beat has been posted.</summary>
    static void Beat()
    {
        // The count is taken on entry, so the loop stops on the first frame that adds a major
        // beat, whatever was posted before.
        int majors = Count(Messages.majorBeat);
        for (int frame = 0; Count(Messages.majorBeat) == majors; frame++)
        {
            Assert.True(frame < 250, "no major beat within 5 s");
            Loop.Frame();
        }
    }

    static void StartGame()
    {
        // "G" starts the game at once; one frame lets the command take effect.
        Program.Execute("G");
        Loop.Frame();
    }

    static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // Console.Out is put back in finally, so a throwing action does not leave later output
        // captured.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void BoardIsLaidOutWithItsPiecesHiddenAndTheIntroSlidesIn()
    {
        // Each printed row ends with a newline and the grid ends with an extra one, which the two
        // empty strings in the join reproduce.
        string grid = Printed(() => Board.gameObject.SendMessage("PrintGrid"));

        Assert.Equal(string.Join("\n", "~~###########~~", "~#############~", "###@6#0#1#7&###", "###############",
            "L###2@4#5&3###R", "###############", "###@#######&###", "~#############~", "~~###########~~", "", ""), grid);
        // The grid has twelve '~' cells, so 135 - 12 = 123 tiles get a colour changer.
        Assert.Equal(15 * 9 - 12, Loop.Scene<TileChangeColor>().Count);
        Assert.Equal(new Vector3(-1, 2, 0), PlayerObject(0).transform.position);
        Assert.DoesNotContain(Enumerable.Range(0, 8).Select(PlayerObject).Concat(Visuals.heartObjects).Concat(Visuals.buttonObjects)
            .SelectMany(go => go.GetComponentsInChildren<SpriteRenderer>()), r => r.enabled);
        var intro = Find<SpriteRenderer>("IntroText").transform;
        Loop.Run(1.5f);
        Assert.Equal(new Vector3(4.8f, 7.3f, 0), intro.position);
    }

    [Fact]
    public void StickOutOfTheDeadZoneDropsThePlayerInAndEightJoinedMoveTheIntroOn()
    {
        // One stick leaving the dead zone joins only player 3: it appears at y 10 and settles on
        // cell (10, 4) within a second.
        Program.Execute("3 up");
        Loop.Frame();

        Assert.True(PlayerObject(3).GetComponent<PlayerVisuals>().active);
        Assert.True(Shown(PlayerObject(3)));
        Assert.Equal(10f, PlayerObject(3).transform.position.y);
        Assert.False(Shown(PlayerObject(0)));
        Loop.Run(1);
        Assert.Equal(Visuals.GetGridPosition(10, 4), PlayerObject(3).transform.position);
        Assert.Equal(JoinGame.State.INTRO, Board.GetComponent<JoinGame>().state);

        // Only when all eight have joined does the state move from INTRO to HEARTS.
        Sticks("0 left,1 left,2 left,4 left,5 left,6 left,7 left");
        Loop.Frame();
        Assert.Equal(JoinGame.State.HEARTS, Board.GetComponent<JoinGame>().state);
    }

    [Fact]
    public void SpaceRunsTheIntroThroughHeartsButtonsAndMoveToTheCountdown()
    {
        // Times run from the Space press: hearts shown by 1 s, BUTTONS by 6 s, buttons shown by 7
        // s, MOVE by 11.5 s, and COUNTDOWN with music by 17 s.
        var join = Board.GetComponent<JoinGame>();
        var music = Find<MusicController>().GetComponent<AudioSource>();
        Program.Execute("Space");
        Loop.Frame();
        Assert.Equal(JoinGame.State.HEARTS, join.state);

        Loop.Run(1);
        Assert.All(Visuals.heartObjects, heart => Assert.True(Shown(heart)));
        Assert.False(Shown(Visuals.buttonObjects[0]));
        Loop.Run(5);
        Assert.Equal(JoinGame.State.BUTTONS, join.state);
        Loop.Run(1);
        Assert.All(Visuals.buttonObjects, button => Assert.True(Shown(button)));
        Assert.Equal(Visuals.GetGridPosition(0, 4), Visuals.buttonObjects[0].transform.position);
        Loop.Run(4.5f);
        Assert.Equal(JoinGame.State.MOVE, join.state);
        Assert.False(join.countDownPrefab.activeSelf);
        Assert.False(music.isPlaying);

        Loop.Run(5.5f);
        Assert.Equal(JoinGame.State.COUNTDOWN, join.state);
        Assert.True(join.countDownPrefab.activeSelf);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void CountdownStepsEachSecondWithAMajorBeatEveryFourthStep()
    {
        // The cumulative times are 1.05, 3.1, 6.2 and 7.2 s. Steps 1 and 2 post minor beats, step
        // 3 the first major, steps 4 to 6 minors and step 7 the second major, and a step that
        // posts a major posts no minor.
        var countdown = Find<Countdown>();
        StartGame();
        Loop.Run(1.05f);
        Assert.Equal((1, 0), (Count(Messages.minorBeat), Count(Messages.majorBeat)));
        Assert.Same(countdown._countdownSprites[2], countdown._spriteRenderer.sprite);
        Assert.True(countdown._spriteRenderer.enabled);
        Assert.False(countdown._goParticle.isPlaying);

        Loop.Run(2.05f);
        Assert.Equal((2, 1), (Count(Messages.minorBeat), Count(Messages.majorBeat)));
        Assert.Same(countdown._countdownSprites[0], countdown._spriteRenderer.sprite);
        Assert.True(countdown._goParticle.isPlaying);

        Loop.Run(3.1f);
        Assert.Equal((5, 1), (Count(Messages.minorBeat), Count(Messages.majorBeat)));
        Loop.Run(1);
        Assert.Equal((5, 2), (Count(Messages.minorBeat), Count(Messages.majorBeat)));
    }

    [Fact]
    public void EachMajorBeatMovesEachPlayerOneCellTowardItsStick()
    {
        StartGame();
        Sticks("5 left,4 up,6 down");
        // At 2.9 s no major beat has come yet, so player 5 is still on its starting cell (8, 4).
        Loop.Run(2.9f);
        Assert.Equal((8, 4), Cell(5));

        Beat();
        Assert.Equal((7, 4), Cell(5));
        Assert.Equal((6, 3), Cell(4));
        Assert.Equal((4, 3), Cell(6));
        // Player 0's stick is neutral, so it stays on its starting cell.
        Assert.Equal((6, 2), Cell(0));
        Loop.Run(1.2f);
        Assert.Equal(Visuals.GetGridPosition(7, 4), PlayerObject(5).transform.position);
        Assert.Equal(Visuals.GetGridPosition(6, 3), PlayerObject(4).transform.position);
    }

    [Fact]
    public void DarkPlayerOnALightHeartBreaksItAndShakesTheScreen()
    {
        var camera = Find<Camera>().transform;
        StartGame();
        // Player 4 moves up out of (6, 4) on the first beat so that player 5, going left 8 to 7 to
        // 6 to 5, is not blocked; the third beat brings it onto the heart at (5, 4).
        Sticks("5 left,4 up");
        Beat();
        Program.Execute("4 none");
        Beat();
        var heart = Visuals.heartObjects.First(h => h.transform.position == Visuals.GetGridPosition(5, 4));
        Beat();

        Assert.Equal((2, 3), (Board.leftHearts, Board.rightHearts));
        Assert.Contains("destroy", heart.GetComponent<HeartDestroy>()._destroyAnimation.triggers);
        Loop.Frame();
        Assert.NotEqual(new Vector3(0, 0, -10), camera.localPosition);
        // The broken heart object is gone between 1.9 and 2.1 s after the frame following the
        // break.
        Loop.Run(1.9f);
        Assert.False(heart == null);
        Loop.Run(0.2f);
        Assert.True(heart == null);
    }

    [Fact]
    public void DarkPlayerOnTheLightButtonEmptiesTheLightHeartsAndKillsTheLightPlayers()
    {
        StartGame();
        // Player 5 goes up to (8, 3), then eight lefts bring it to (0, 3), and down puts it on (0,
        // 4), the left-hand button cell.
        Program.Execute("5 up");
        Beat();
        Program.Execute("5 left");
        for (int i = 0; i < 8; i++) Beat();
        Program.Execute("5 down");
        Assert.Equal((0, 3), Cell(5));
        var lightHearts = Visuals.heartObjects.Where(h => h.GetComponent<HeartDestroy>()._color == GameColor.light).ToList();
        Beat();
        Loop.Run(1);

        Assert.Equal(0, Board.leftHearts);
        Assert.Equal(3, Board.rightHearts);
        Assert.Equal(1, Count(Messages.darkTeamWins));
        Assert.All(lightHearts, h => Assert.Contains("destroy", h.GetComponent<HeartDestroy>()._destroyAnimation.triggers));
        // Only odd players, the dark team, keep their first child active; even players lose it.
        for (int p = 0; p < 8; p++) Assert.Equal(p % 2 == 1, PlayerObject(p).transform.GetChild(0).gameObject.activeSelf);
        Loop.Run(1.1f);
        Assert.All(lightHearts, h => Assert.True(h == null));
    }

    [Fact]
    public void ResultShowsTheBannerStopsTheGameFadesAndLoadsTheSceneAgain()
    {
        var oldBoard = Board;
        var winner = Find<WinnerScript>();
        var countdown = Find<Countdown>();
        StartGame();
        Sticks("5 left");
        // Emptying the right side's hearts ends the game on the next frame without any move.
        Board.rightHearts = 0;
        Loop.Frame();

        Assert.Equal(new[] { Messages.lightTeamWins }, posted);
        Assert.NotNull(Find<SpriteRenderer>("LightWinsBanner"));
        Assert.True(Find<CheerController>().GetComponent<AudioSource>().isPlaying);
        Beat();
        // Player 5's left stick no longer moves it after the result, so play has stopped.
        Assert.Equal((8, 4), Cell(5));
        Assert.Empty(Loop.Scene<TileSweep>());
        Assert.False(countdown._spriteRenderer.enabled);

        Loop.Run(4);
        Assert.True(winner.GetComponent<SpriteRenderer>().color.a > 0);
        Assert.True(winner.bgm.volume < 1);
        Loop.Run(3.5f);
        // Unity's overloaded == reports a destroyed object as null, so the old board was torn down
        // by the reload at 7.5 s.
        Assert.True(oldBoard == null);
        Assert.Equal((3, 3), (Board.leftHearts, Board.rightHearts));
        Assert.Equal(6, Visuals.heartObjects.Count);
    }

    [Fact]
    public void MajorBeatRecoloursTheTilesFadesTheBackgroundAndPulsesTheHearts()
    {
        var camera = Find<Camera>();
        var heart = Visuals.heartObjects[0].transform;
        StartGame();
        Beat();
        // 0.14 s after the beat the heart's punch has grown it past 1.1.
        Loop.Run(0.14f);
        Assert.True(heart.localScale.x > 1.1f);
        Loop.Run(0.8f);

        var tileColors = Loop.Scene<TileChangeColor>().Select(t => t._tileSpriteRenderer.color).Distinct().ToList();
        Assert.Single(tileColors);
        Assert.NotEqual(Color.white, tileColors[0]);
        // The background fades to the sweep's colour at half its saturation (0.4 to 0.41).
        Color.RGBToHSV(camera.backgroundColor, out _, out float saturation, out _);
        Assert.InRange(saturation, 0.15f, 0.25f);
        // The punch offset is amount * sin(t * 2π) * (1 - t), which is exactly zero at t = 1, so
        // the scale is back at 1 once the tween ends.
        Assert.Equal(1f, heart.localScale.x);
        // The two minor countdown steps and the first major beat each add one trigger to player
        // 0's animator.
        Assert.Equal(new[] { "minor", "minor", "major" }, PlayerObject(0).GetComponent<Animator>().triggers);
    }

    [Fact]
    public void HeartSweepMakesEveryHeartItCrossesShine()
    {
        // The first sweep ends within 10 s, and the next starts 2 to 6 s after that.
        var sweep = Find<HeartSweep>().transform;
        // Waits until the sweep is past x 10, with a cap of 550 frames.
        for (int frame = 0; sweep.position.x < 10; frame++)
        {
            Assert.True(frame < 550, "no sweep within 11 s");
            Loop.Frame();
        }
        Loop.Run(0.3f);

        Assert.All(Visuals.heartObjects, heart =>
        {
            var shine = heart.GetComponent<Shine>();
            Assert.Same(shine._shineSprites.Last(), shine._spriteRenderer.sprite);
        });
    }

    [Fact]
    public void ScreenShakeJittersTheCameraAndRumblesEveryPadThenPutsThemBack()
    {
        var camera = Find<Camera>().transform;
        // Posts a shake with the two values 0.5 and 1; one frame later the camera has left its
        // rest position (0, 0, -10) and the first four pads' left motors run at full.
        MessageKit<float, float>.post(Messages.screenShake, 0.5f, 1f);
        Loop.Frame();

        Assert.NotEqual(new Vector3(0, 0, -10), camera.localPosition);
        for (int pad = 0; pad < 4; pad++) Assert.Equal(1f, ReInput.players.GetPlayer(pad).controllers.Joysticks[0].leftMotor);
        Loop.Run(1);
        Assert.Equal(new Vector3(0, 0, -10), camera.localPosition);
        for (int pad = 0; pad < 4; pad++) Assert.Equal(0f, ReInput.players.GetPlayer(pad).controllers.Joysticks[0].rightMotor);
    }

    [Fact]
    public void GStartsTheGameAndPAsksForAMissingSceneWhileTheGameGoesOn()
    {
        var board = Board;
        StartGame();
        Assert.True(Find<MusicController>().GetComponent<AudioSource>().isPlaying);

        Program.Execute("P");
        // The log names "Tester_Scene", yet Board is still the same object and exactly one major
        // beat comes in 3.1 s.
        string log = Printed(() => Loop.Run(3.1f));
        Assert.Contains("Tester_Scene", log);
        Assert.Same(board, Board);
        Assert.Equal(1, Count(Messages.majorBeat));
    }

    [Fact]
    public void MovesOffTheBoardOntoOwnHeartsOrIntoCarvedCornersAreBlocked()
    {
        StartGame();
        Sticks("1 up,6 left,7 up");
        // Player 6's move left onto its own heart at (3, 2) is refused; 0.25 s later its scale
        // shows the bump while its cell is unchanged.
        Beat();
        Assert.Equal((4, 2), Cell(6));
        Loop.Run(0.25f);
        Assert.NotEqual(1f, PlayerObject(6).transform.localScale.x);
        Program.Execute("7 right");
        Beat();
        Beat();
        // Player 1 goes up from (8, 2) to (8, 1) and (8, 0); the next up would leave the board, so
        // it stays.
        Assert.Equal((8, 0), Cell(1));
        Beat();
        Assert.Equal((8, 0), Cell(1));
        Program.Execute("7 up");
        Beat();
        // Player 7 reached (13, 1) by one up and three rights; up from there is the carved '~'
        // corner cell, so it stays put.
        Assert.Equal((13, 1), Cell(7));
        Loop.Run(0.25f);
        Assert.NotEqual(1f, PlayerObject(7).transform.localScale.x);
        Loop.Run(1);
        Assert.Equal(Visuals.GetGridPosition(13, 1), PlayerObject(7).transform.position);
        Assert.Equal(Vector3.one, PlayerObject(7).transform.localScale);
    }

    [Fact]
    public void PlayersWhoCrowdACellGoBackUntilNoCellIsCrowded()
    {
        StartGame();
        // Players 6 and 2 enter (4, 3) together: both go back.
        Sticks("6 down,2 up,5 left,0 down");
        Beat();
        // Player 5 moves freely to (7, 4) and player 0 down to (6, 3), while players 6 and 2 stay
        // on their starting cells.
        Assert.Equal(((4, 2), (4, 4), (7, 4), (6, 3)), (Cell(6), Cell(2), Cell(5), Cell(0)));

        // Player 4 enters player 0's cell while player 0 stands still: only player 4 goes back.
        Sticks("6 none,2 none,5 none,0 none,4 up");
        Beat();
        Assert.Equal(((6, 4), (6, 3)), (Cell(4), Cell(0)));
        Loop.Run(0.45f);
        Assert.NotEqual(Vector3.one, PlayerObject(4).transform.localScale);
        Assert.Equal(Vector3.one, PlayerObject(0).transform.localScale);

        // Player 4 bounces off player 5 back into (6, 4), which player 0 has just entered, after
        // the scan has passed it: player 0 goes back too.
        Sticks("4 right,0 down");
        Beat();
        Assert.Equal(((6, 4), (7, 4), (6, 3)), (Cell(4), Cell(5), Cell(0)));
        // After 1.2 s the returned players' sprites have settled on their final cells.
        Loop.Run(1.2f);
        Assert.Equal(Visuals.GetGridPosition(6, 3), PlayerObject(0).transform.position);
        Assert.Equal(Visuals.GetGridPosition(6, 4), PlayerObject(4).transform.position);
    }

    [Fact]
    public void BothSidesEmptyInOneFrameIsADrawNotAWin()
    {
        StartGame();
        Board.leftHearts = 0;
        Board.rightHearts = 0;
        // Both sides reach zero before the same frame, so only a draw is posted and there is no
        // cheering.
        Loop.Frame();

        Assert.Equal(new[] { Messages.drawGame }, posted);
        Assert.NotNull(Find<SpriteRenderer>("DrawBanner"));
        Assert.False(Find<CheerController>().GetComponent<AudioSource>().isPlaying);
    }
}
