/*
 * Runs the grid game's rules on a beat. Each majorBeat post reads every player's input axes, moves
 * players one step on a shared Space grid, sends back players that land together, and scores
 * hearts and buttons. Start builds the grid, places players, hearts, buttons and blocked corners,
 * and hands the same array to BoardVisuals, which fills in the tile objects. Only then does Start
 * subscribe to the beat. Update watches the two heart counters and posts one result message once,
 * unsubscribing so no more moves run. Player, Space and Tile are structs kept in arrays and edited
 * in place by index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Rewired;
using Prime31.MessageKit;
using UnityEngine.UI;

/// <summary>
/// Owns the rules: the grid of spaces, the player records, the heart counts and the end-of-game
/// check. Moves run only when majorBeat is posted.
/// </summary>
public class BoardLogic : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first instance only; BoardVisuals reads playerList and the grid sizes
    /// through it.
    /// </summary>
    public static BoardLogic S;

    /// <summary>
    /// Grid width (x, columns) and height (y, rows); row y grows downward on screen, see
    /// BoardVisuals.GetGridPosition.
    /// </summary>
    public int sizeX;
    public int sizeY;
    /// <summary>
    /// Start places players at indices 0 to 7 by hand, so this must be at least 8, and the grid
    /// must be at least 11 by 5 to hold those cells.
    /// </summary>
    public int numPlayers;

    /// <summary>
    /// Each side's remaining hearts. A side reaching zero or below ends the game in Update, and a
    /// press of that side's button sets it straight to zero.
    /// </summary>
    public int leftHearts = 3;
    public int rightHearts = 3;

    private float timer = 3f;

    /// <summary>
    /// Indexed [x, y]. Each Space's players list holds the numbers of the players on that cell.
    /// Elements are value types, so changes must go through grid[x, y] and not through a copy.
    /// </summary>
    Space[,] grid;
    /// <summary>
    /// Index equals playerNum; even indices are LIGHT and odd ones are DARK.
    /// </summary>
    public Player[] playerList;

    /// <summary>
    /// Set once a result is posted, so Update posts only one result.
    /// </summary>
    bool gameOver = false ;

    BoardVisuals boardVisuals;
    float duration;


    void Awake()
    {
        // A second instance leaves S pointing at the first.
        if (S == null)
            S = this;
    }

    /// <summary>
    /// Beat handler: one call moves every player by at most one step.
    /// </summary>
    void Movement()
    {
        GetInput();
    }

    void OnDestroy()
    {
        // Unsubscribes so a destroyed board gets no further beats.
        MessageKit.removeObserver(Messages.majorBeat, Movement);
    }

    // Use this for initialization
    void Start()
    {
        // Space is a struct, so new elements have null player lists and EMPTY tiles (the enum's
        // first value); the loop creates each list before InitiatePlayer adds to one.
        grid = new Space[sizeX, sizeY];
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeY; j++)
            {
                grid[i, j].players = new List<int>();
                grid[i, j].tile.team = Team.NONE;
            }
        }

        // Players must be placed after the lists exist and before CreateBoard, which spawns an
        // object for each occupied cell.
        playerList = new Player[numPlayers];

        // Even numbers are LIGHT and start at x 4 and 6; odd numbers are DARK at x 8 and 10,
        // mirrored around x 7.
        InitiatePlayer(0, 6, 2);
        InitiatePlayer(2, 4, 4);
        InitiatePlayer(4, 6, 4);
        InitiatePlayer(6, 4, 2);

        InitiatePlayer(1, 8, 2);
        InitiatePlayer(3, 10, 4);
        InitiatePlayer(5, 8, 4);
        InitiatePlayer(7, 10, 2);

        InitiateHearts();

        InitiateButtons();

        // All tile types must be set before CreateBoard, which draws a floor tile for every cell
        // that isn't NONE and spawns heart and button objects from these types.
        InitiateCorners();
        // CreateBoard stores each heart and button object in tile.tileObject, which
        // ResolveCollisions calls on later.
        boardVisuals = GetComponent<BoardVisuals>();

        // CreateBoard takes (grid, sizeY, sizeX), the height before the width.
        boardVisuals.CreateBoard(grid, sizeY, sizeX);

        // Subscribed last, so no beat can move players on a half-built grid.
        MessageKit.addObserver(Messages.majorBeat, Movement);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameOver)
        {
            // Both sides losing on the same frame is checked first, so it posts drawGame and not
            // one of the single-side results.
            if (leftHearts <= 0 && rightHearts <= 0)
            {
                MessageKit.post(Messages.drawGame);
                MessageKit.removeObserver(Messages.majorBeat, Movement);
                gameOver = true;
            }
            else if (leftHearts <= 0)
            {
                // Left hearts belong to LIGHT, so losing them is a DARK win.
                MessageKit.post(Messages.darkTeamWins);
                MessageKit.removeObserver(Messages.majorBeat, Movement);
                gameOver = true;
            }
            else if (rightHearts <= 0)
            {
                MessageKit.post(Messages.lightTeamWins);
                MessageKit.removeObserver(Messages.majorBeat, Movement);
                gameOver = true;
            }
        }

        // Debug keys: P loads a test scene, and G posts startGame without waiting for JoinGame's
        // countdown.
        if (Input.GetKeyDown(KeyCode.P))
        {
            SceneManager.LoadScene("Tester_Scene");
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            MessageKit.post(Messages.startGame);
        }
    }

    /// <summary>
    /// Reads all inputs first, then moves players one at a time in index order. MoveAllPlayers
    /// animates every attempted step before ResolveCollisions sends stacked movers back, and
    /// BouncePlayers then animates those returns. Reordering these calls would animate positions
    /// that no longer match the grid.
    /// </summary>
    public void GetInput()
    {
        Direction[] moves = new Direction[numPlayers];
        for (int i = 0; i < numPlayers; i++)
        {
            moves[i] = GetCurrentInput(i);
        }

        MovePlayers(moves);

        boardVisuals.MoveAllPlayers();
        ResolveCollisions();
        boardVisuals.BouncePlayers();
    }

    /// <summary>
    /// Copies cur into last and clears hasBounced for each player, then applies one step if CanMove
    /// allows it. CanMove ignores occupancy, so two players can share a cell here until
    /// ResolveCollisions runs. UP lowers y and DOWN raises it.
    /// </summary>
    void MovePlayers(Direction[] moves)
    {
        for (int i = 0; i < moves.Length; i++)
        {
            playerList[i].hasBounced = false;
            playerList[i].last = playerList[i].cur;

            bool moved = false;
            switch (moves[i])
            {
                case Direction.DOWN:
                    if (CanMove(i, playerList[i].cur.x, playerList[i].cur.y + 1))
                    {
                        moved = true;
                        playerList[i].cur.y++;
                    }
                    break;
                case Direction.RIGHT:
                    if (CanMove(i, playerList[i].cur.x + 1, playerList[i].cur.y))
                    {
                        moved = true;
                        playerList[i].cur.x++;
                    }
                    break;
                case Direction.UP:
                    if (CanMove(i, playerList[i].cur.x, playerList[i].cur.y - 1))
                    {
                        moved = true;
                        playerList[i].cur.y--;
                    }
                    break;
                case Direction.LEFT:
                    if (CanMove(i, playerList[i].cur.x - 1, playerList[i].cur.y))
                    {
                        moved = true;
                        playerList[i].cur.x--;
                    }
                    break;
                default:
                    break;
            }
            if (moved)
            {
                // Adds the player to its new cell, then removes its number from the cell it left,
                // so it is listed on the new cell and not the old one.
                grid[playerList[i].cur.x, playerList[i].cur.y].players.Add(playerList[i].playerNum);

                for (int j = 0; j < grid[playerList[i].last.x, playerList[i].last.y].players.Count; j++)
                {
                    if (grid[playerList[i].last.x, playerList[i].last.y].players[j] == playerList[i].playerNum)
                    {
                        grid[playerList[i].last.x, playerList[i].last.y].players.RemoveAt(j);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Refuses cells off the grid, cells with a tile of the player's own team (its hearts and
    /// button), and NONE cells such as the cut corners. Example: a LIGHT player stepping onto a
    /// LIGHT heart is refused, while a DARK player may step there and score it.
    /// </summary>
    bool CanMove(int playerNum, int x, int y)
    {
        bool canMove = true;

        // Off-grid targets return before the CantMove feedback, so no animation plays for them and
        // the grid is never indexed out of range.
        if (x >= sizeX || x < 0)
        {
            return false;
        }
        if (y >= sizeY || y < 0)
        {
            return false;
        }

        if (grid[x, y].tile.team == playerList[playerNum].team)
        {
            canMove = false;
        }

        if (grid[x, y].tile.type == TileType.NONE)
        {
            canMove = false;
        }

        if (!canMove)
        {
            // Tells the player's visual which cell it tried to reach.
            playerList[playerNum].playerObject.GetComponent<PlayerVisuals>().CantMove(boardVisuals.GetGridPosition(x, y));
        }


        return canMove;
    }

    /// <summary>
    /// team is playerNum % 2, so 0 gives LIGHT and 1 gives DARK. cur and last start equal, so
    /// MoveAllPlayers sees no movement before the first beat.
    /// </summary>
    void InitiatePlayer(int playerNum, int x, int y)
    {
        playerList[playerNum].playerNum = playerNum;
        playerList[playerNum].team = (Team)(playerNum % 2);
        playerList[playerNum].cur = new Position { x = x, y = y };
        playerList[playerNum].last = new Position { x = x, y = y };
        grid[x, y].players.Add(playerNum);
    }

    void InitiateHearts()
    {
        // Three hearts per side, matching the starting count of 3. Left hearts use x 5 and 3, and
        // right hearts mirror them at sizeX - 6 and sizeX - 4, since the mirror of x is sizeX - 1
        // - x. With sizeY 9, sizeY / 2 is 4, and the hearts sit on rows 4, 6 and 2.
        grid[5, sizeY / 2].tile.type = TileType.HEART;
        grid[5, sizeY / 2].tile.team = Team.LIGHT;

        grid[3, sizeY / 2 + 2].tile.type = TileType.HEART;
        grid[3, sizeY / 2 + 2].tile.team = Team.LIGHT;

        grid[3, sizeY / 2 - 2].tile.type = TileType.HEART;
        grid[3, sizeY / 2 - 2].tile.team = Team.LIGHT;

        grid[sizeX - 6, sizeY / 2].tile.type = TileType.HEART;
        grid[sizeX - 6, sizeY / 2].tile.team = Team.DARK;

        grid[sizeX - 4, sizeY / 2 + 2].tile.type = TileType.HEART;
        grid[sizeX - 4, sizeY / 2 + 2].tile.team = Team.DARK;

        grid[sizeX - 4, sizeY / 2 - 2].tile.type = TileType.HEART;
        grid[sizeX - 4, sizeY / 2 - 2].tile.team = Team.DARK;
    }

    void InitiateButtons()
    {
        // One button per side on the middle row of the outer columns; a DARK player reaching the
        // LIGHT button ends the game for LIGHT at once.
        grid[0, sizeY / 2].tile.type = TileType.BUTTON;
        grid[0, sizeY / 2].tile.team = Team.LIGHT;


        grid[sizeX - 1, sizeY / 2].tile.type = TileType.BUTTON;
        grid[sizeX - 1, sizeY / 2].tile.team = Team.DARK;
    }

    /// <summary>
    /// Marks three cells at each corner as NONE, so CreateBoard doesn't draw them and CanMove
    /// refuses them.
    /// </summary>
    void InitiateCorners()
    {
        //Left Corners
        grid[0, 0].tile.type = TileType.NONE;
        grid[0, 1].tile.type = TileType.NONE;
        grid[1, 0].tile.type = TileType.NONE;

        grid[0, sizeY - 1].tile.type = TileType.NONE;
        grid[0, sizeY - 2].tile.type = TileType.NONE;
        grid[1, sizeY - 1].tile.type = TileType.NONE;

        //Right Corners
        grid[sizeX - 1, 0].tile.type = TileType.NONE;
        grid[sizeX - 1, 1].tile.type = TileType.NONE;
        grid[sizeX - 2, 0].tile.type = TileType.NONE;

        grid[sizeX - 1, sizeY - 1].tile.type = TileType.NONE;
        grid[sizeX - 1, sizeY - 2].tile.type = TileType.NONE;
        grid[sizeX - 2, sizeY - 1].tile.type = TileType.NONE;
    }

    /// <summary>
    /// Scans every cell. A cell with more than one player sends back each player that moved this
    /// beat (cur differs from last) and leaves a stationary one in place. A heart with exactly one
    /// player on it is removed and lowers its side's count; a button zeroes its side's count. Used
    /// hearts and buttons become EMPTY with no team, so later steps pass over them freely.
    /// </summary>
    void ResolveCollisions()
    {
        bool bounce = false;
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeY; j++)
            {
                if (grid[i, j].players.Count > 1)
                {
                    bounce = true;
                    for (int k = 0; k < grid[i, j].players.Count; k++)
                    {
                        // Only movers are sent back. Removing entry k and stepping k back keeps
                        // the loop on the next entry.
                        if (playerList[grid[i, j].players[k]].cur.x != playerList[grid[i, j].players[k]].last.x || playerList[grid[i, j].players[k]].cur.y != playerList[grid[i, j].players[k]].last.y)
                        {
                            MovePlayerToPreviousPosition(grid[i, j].players[k]);
                            grid[i, j].players.RemoveAt(k);
                            k--;
                        }
                        
                    }
                }
                else if (grid[i,j].tile.type == TileType.HEART && grid[i,j].players.Count > 0)
                {
                    if (grid[i,j].tile.team == Team.LIGHT)
                    {
                        leftHearts--;
                    }
                    else
                    {
                        rightHearts--;
                    }

                    grid[i, j].tile.tileObject.GetComponent<HeartDestroy>().DestroyHeart();

                    grid[i, j].tile.type = TileType.EMPTY;
                    grid[i, j].tile.team = Team.NONE;
                }
                else if (grid[i, j].tile.type == TileType.BUTTON && grid[i, j].players.Count > 0)
                {
                    if (grid[i, j].tile.team == Team.LIGHT)
                    {
                        leftHearts = 0;
                    }
                    else
                    {
                        rightHearts = 0;
                    }

                    grid[i, j].tile.tileObject.GetComponent<ButtonPress>().Press();

                    grid[i, j].tile.type = TileType.EMPTY;
                    grid[i, j].tile.team = Team.NONE;
                }
            }
        }

        // Sending a player back can stack it with someone in its old cell, so the scan repeats
        // while any cell holds more than one player. Hearts and buttons under such stacks score on
        // a later pass, once a single player remains.
        if (bounce)
        {
            ResolveCollisions();
        }
    }

    void MovePlayerToPreviousPosition(int playerNum)
    {
        // hasBounced limits this to once per beat; MovePlayers clears it.
        if (!playerList[playerNum].hasBounced)
        {
            playerList[playerNum].cur = playerList[playerNum].last;
            playerList[playerNum].hasBounced = true;
            grid[playerList[playerNum].cur.x, playerList[playerNum].cur.y].players.Add(playerList[playerNum].playerNum);
        }
    }

    /// <summary>
    /// Even board players read the "L" axes and odd ones the "R" axes of Rewired player playerNum /
    /// 2, so Rewired player 0 drives board players 0 (LIGHT) and 1 (DARK). The larger axis wins and
    /// must pass 0.2. Horizontal 0.5 with vertical -0.3 gives RIGHT, 0.1 with 0.05 gives NONE, and
    /// equal magnitudes give NONE. Positive vertical maps to UP, which MovePlayers applies as y -
    /// 1.
    /// </summary>
    public Direction GetCurrentInput(int playerNum)
    {
        char team = playerNum % 2 == 0 ? 'L' : 'R';

        Rewired.Player player = ReInput.players.GetPlayer(playerNum / 2);

        float moveHorizontal = player.GetAxis(team + "Horizontal");
        float moveVertical = player.GetAxis(team + "Vertical");

        if (Mathf.Abs(moveHorizontal) > Mathf.Abs(moveVertical))
        {
            if (moveHorizontal > .2f)
            {
                return Direction.RIGHT;
            }
            else if (moveHorizontal < -.2f)
            {
                return Direction.LEFT;
            }
        }
        else if (Mathf.Abs(moveVertical) > Mathf.Abs(moveHorizontal))
        {
            if (moveVertical > .2f)
            {
                return Direction.UP;
            }
            else if (moveVertical < -.2f)
            {
                return Direction.DOWN;
            }
        }

        return Direction.NONE;
    }

    /// <summary>
    /// Logs the grid row by row with one character per cell: the first player's number, '@' or
    /// '&amp;' for LIGHT or DARK hearts, 'L' or 'R' for buttons, '~' for NONE and '#' for any other
    /// cell.
    /// </summary>
    void PrintGrid()
    {
        string text = string.Empty;
        for (int i = 0; i < sizeY; i++)
        {
            for (int j = 0; j < sizeX; j++)
            {

                if (grid[j, i].players.Count > 0)
                {
                    text += grid[j, i].players[0];
                }
                else if (grid[j, i].tile.type == TileType.HEART)
                {
                    if (grid[j, i].tile.team == Team.LIGHT)
                    {
                        text += '@';
                    }
                    else
                    {
                        text += '&';
                    }
                }
                else if (grid[j, i].tile.type == TileType.BUTTON)
                {
                    if (grid[j, i].tile.team == Team.LIGHT)
                    {
                        text += 'L';
                    }
                    else
                    {
                        text += 'R';
                    }
                }
                else if (grid[j, i].tile.type == TileType.NONE)
                {
                    text += '~';
                }
                else
                {
                    text += '#';
                }
            }
            text += '\n';
        }

        print(text);
    }

    public enum Direction { UP, RIGHT, DOWN, LEFT, NONE }
    /// <summary>
    /// NONE marks tiles no team owns. Players are only LIGHT or DARK, so CanMove never matches NONE
    /// against a player's team.
    /// </summary>
    public enum Team { LIGHT, DARK, NONE = 3 }
    /// <summary>
    /// NONE is a missing cell, not an empty one; EMPTY is the value a new Space starts with.
    /// </summary>
    public enum TileType { EMPTY, HEART, BUTTON, NONE }

    public struct Position
    {
        public int x;
        public int y;

        /// <summary>
        /// Compares both coordinates; MoveAllPlayers uses != to find players that moved.
        /// </summary>
        public static bool operator==(Position lhs, Position rhs)
        {
            if (lhs.x == rhs.x && lhs.y == rhs.y)
            {
                return true;
            }
            return false;
        }

        public static bool operator!=(Position lhs, Position rhs)
        {
            if (lhs.x == rhs.x && lhs.y == rhs.y)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A value type: code that edits it must index playerList directly, since changing a foreach
    /// copy leaves the array unchanged.
    /// </summary>
    public struct Player
    {
        public int playerNum;
        public Position cur;
        public Position last;
        /// <summary>
        /// Set when a collision sent the player back this beat; BouncePlayers animates these
        /// players.
        /// </summary>
        public bool hasBounced;
        public Team team;
        /// <summary>
        /// Set by BoardVisuals.CreateBoard.
        /// </summary>
        public GameObject playerObject;
    }

    public struct Space
    {
        public Tile tile;
        public List<int> players;
    }

    public struct Tile
    {
        public TileType type;
        public Team team;
        /// <summary>
        /// Heart or button object spawned by CreateBoard; null for other tiles.
        /// </summary>
        public GameObject tileObject;
    }
}
