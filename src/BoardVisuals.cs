/*
 * Turns BoardLogic's grid into scene objects and animates them. CreateBoard runs once from
 * BoardLogic.Start. It places a floor tile for each usable cell, a player object for each occupied
 * cell, and the heart and button objects, then writes those objects back into the shared grid and
 * BoardLogic.S.playerList. After each beat, BoardLogic calls MoveAllPlayers and then
 * BouncePlayers. These read each player's cur, last and hasBounced fields and turn cells into
 * world positions with GetGridPosition. JoinGame uses the hide, show and drop helpers to reveal
 * pieces during its intro.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardVisuals : MonoBehaviour
{
    public Sprite[] boardTiles;
    
    public GameObject tileObject;
    public GameObject playerLightObject;
    public GameObject playerDarkObject;
    public GameObject heartDarkObject;
    public GameObject heartLightObject;
    public GameObject buttonDarkObject;
    public GameObject buttonLightObject;


    public float tilePadding;
    float tileWidth;
    float tileHeight;

    float boardX;
    float boardY;

    /// <summary>
    /// Filled by CreateBoard; JoinGame hides these at start and drops them in during its sequence.
    /// </summary>
    public List<GameObject> heartObjects;
    public List<GameObject> buttonObjects;

    void Start()
    {

    }

    /// <summary>
    /// Takes BoardLogic's sizeY before its sizeX. Tile objects are written back into the grid
    /// array, which is shared with BoardLogic.
    /// </summary>
    public void CreateBoard(BoardLogic.Space[,] grid, int sizeY, int sizeX)
    {
        heartObjects = new List<GameObject>();
        buttonObjects = new List<GameObject>();

        // Cell spacing is the tile sprite's size scaled by tilePadding.
        tileWidth = tileObject.GetComponentInChildren<SpriteRenderer>().sprite.bounds.size.x * tilePadding;
        tileHeight = tileObject.GetComponentInChildren<SpriteRenderer>().sprite.bounds.size.y * tilePadding;

        Vector3 center = transform.position;

        // Top-left cell position. sizeX / 2 is integer division, so with sizeX 15 and width 1 the
        // left edge is center.x - 7, and column 7 lands on the center.
        boardX = center.x - (sizeX / 2) * tileWidth;
        boardY = center.y + (sizeY / 2) * tileHeight;

        // The loops use BoardLogic.S's sizes rather than the parameters, and index grid as
        // [column, row].
        for (int i = 0; i < BoardLogic.S.sizeY; i++)
        {
            for (int j = 0; j < BoardLogic.S.sizeX; j++)
            {
                Vector3 gridPosition = GetGridPosition(j, i);

                if (grid[j, i].tile.type != BoardLogic.TileType.NONE)
                {
                    Instantiate(tileObject, gridPosition, Quaternion.identity);
                }

                // Only the first player listed on a cell gets an object; at setup each cell holds
                // at most one player.
                if (grid[j, i].players.Count > 0)
                {
                    GameObject player;
                    if (BoardLogic.S.playerList[grid[j, i].players[0]].team == BoardLogic.Team.LIGHT)
                    {
                        player = Instantiate(playerLightObject, gridPosition, Quaternion.identity);
                    }
                    else
                    {
                        player = Instantiate(playerDarkObject, gridPosition, Quaternion.identity);
                    }

                    BoardLogic.S.playerList[grid[j, i].players[0]].playerObject = player;
                    // playerNum / 2 + 1 gives 1 for board players 0 and 1 and 2 for players 2 and
                    // 3, matching the Rewired player GetCurrentInput reads for them.
                    player.GetComponent<PlayerBody>()._playerNumber = BoardLogic.S.playerList[grid[j, i].players[0]].playerNum / 2 + 1;
                }

                if (grid[j, i].tile.type == BoardLogic.TileType.HEART)
                {
                    GameObject heart;
                    if (grid[j, i].tile.team == BoardLogic.Team.LIGHT)
                    {
                        heart = Instantiate(heartLightObject, gridPosition, Quaternion.identity);
                    }
                    else
                    {
                        heart = Instantiate(heartDarkObject, gridPosition, Quaternion.identity);
                    }
                    grid[j, i].tile.tileObject = heart;
                    heartObjects.Add(heart);
                }

                if (grid[j, i].tile.type == BoardLogic.TileType.BUTTON)
                {
                    GameObject button;
                    if (grid[j, i].tile.team == BoardLogic.Team.LIGHT)
                    {
                        button = Instantiate(buttonLightObject, gridPosition, Quaternion.identity);
                    }
                    else
                    {
                        button = Instantiate(buttonDarkObject, gridPosition, Quaternion.identity);
                    }
                    grid[j, i].tile.tileObject = button;
                    buttonObjects.Add(button);
                }
            }
        }
    }

    /// <summary>
    /// Enables every child sprite and starts the child "ButtonOminousParticle" system if one
    /// exists; hideVisuals reverses both. The object stays active and is only unseen.
    /// </summary>
    public void showVisuals(GameObject go)
    { 
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers)
        {
            r.enabled = true;
        }

        Transform t = go.transform.FindChild("ButtonOminousParticle");
        if (t != null)
        {
            ParticleSystem ps = t.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play();
            }
        }
    }
    public void hideVisuals(GameObject go)
    {
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers)
        {
            r.enabled = false;
        }
        
        Transform t = go.transform.FindChild("ButtonOminousParticle");
        if (t != null)
        {
            ParticleSystem ps = t.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Stop();
            }
        }
    }

    /// <summary>
    /// Places the object 2 units above the camera's top edge at its own x, shows it, and tweens it
    /// down to startPos with a bounce over 0.5 s. The random delay of 0 to 0.3 s staggers several
    /// drops.
    /// </summary>
    public void DropObject(Vector3 startPos, GameObject go)
    {
        float dist = (go.transform.position - Camera.main.transform.position).z;
        float top = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, dist)).y + 2;

        Vector3 outPos = new Vector3(go.transform.position.x, top);
        go.transform.position = outPos;

        print("DROP");
        showVisuals(go);
        iTween.MoveTo(go, iTween.Hash("position", startPos, "easetype", "easeOutBounce", "time", .5f, "delay", Random.Range(0, .3f)));
    }

    /// <summary>
    /// Moves each player whose cur differs from last to its target cell, including players
    /// ResolveCollisions sends back right after.
    /// </summary>
    public void MoveAllPlayers()
    {
        foreach (BoardLogic.Player player in BoardLogic.S.playerList)
        {
            if (player.cur != player.last)
            {
                Vector3 gridPosition = GetGridPosition(player.cur.x, player.cur.y);
                player.playerObject.GetComponent<PlayerVisuals>().Move(gridPosition);
            }
        }
    }

    /// <summary>
    /// Animates players sent back this beat toward last, which is their cur again.
    /// </summary>
    public void BouncePlayers()
    {
        foreach (BoardLogic.Player player in BoardLogic.S.playerList)
        {
            if (player.hasBounced)
            {
                Vector3 gridPosition = GetGridPosition(player.last.x, player.last.y);
                player.playerObject.GetComponent<PlayerVisuals>().Bounce(gridPosition);
            }
        }
    }

    /// <summary>
    /// Row y goes downward: y 2 is two tile heights below boardY.
    /// </summary>
    public Vector3 GetGridPosition(int x, int y)
    {
        return new Vector3(boardX + tileWidth * x, boardY - tileHeight * y, 0);
    }

    void Update()
    {

    }
}
