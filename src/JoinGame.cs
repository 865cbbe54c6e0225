/*
 * Runs the pre-game sequence on a built board: it hides players, hearts and buttons, then steps
 * through intro, hearts, buttons, move and countdown screens, and finally posts startGame. Each
 * screen slides a text prefab in with iTween. The tween's oncomplete calls EndState, which slides
 * the text out after textDelay, and that tween's oncomplete starts the next state, so HEARTS runs
 * on to COUNTDOWN unattended. Players join by pushing any direction, and Space advances states by
 * hand. It reads BoardLogic.playerList and BoardVisuals' object lists, so BoardLogic.Start must
 * have run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Prime31.MessageKit;

public class JoinGame : MonoBehaviour
{
    public enum State { INTRO, JOIN, READY, HEARTS, BUTTONS, MOVE, COUNTDOWN };

    BoardVisuals boardVisuals;
    BoardLogic boardLogic;

    /// <summary>
    /// Seconds a screen's text stays before sliding out; textStartDelay is the pause before it
    /// slides in.
    /// </summary>
    float textDelay = 3f;
    float textStartDelay = .2f;

    /// <summary>
    /// One flag per board player, so each player counts toward playersJoined once.
    /// </summary>
    bool[] hasJoined;
    int playersJoined;

    public State state;

    public GameObject heartTextPrefab;
    public GameObject buttonTextPrefab;
    public GameObject moveTextPrefab;
	public GameObject countDownPrefab;
    public GameObject introTextPrefab;
    public GameObject leftContPrefab;
    public GameObject rightContPrefab;

    GameObject heartTextObject;
    GameObject buttonTextObject;
    GameObject moveTextObject;
    GameObject introTextObject;
    GameObject leftContObject;
    GameObject rightContObject;

    void Start()
    {
        boardVisuals = GetComponent<BoardVisuals>();
        boardLogic = GetComponent<BoardLogic>();
        hasJoined = new bool[boardLogic.numPlayers];
        playersJoined = 0;

        for (int i = 0; i < boardLogic.numPlayers; i++)
        {
            // Hides each player and marks its PlayerVisuals inactive until it joins.
            boardVisuals.hideVisuals(boardLogic.playerList[i].playerObject);
            boardLogic.playerList[i].playerObject.GetComponent<PlayerVisuals>().active = false;
        }

        foreach (GameObject GO in boardVisuals.heartObjects)
        {
            boardVisuals.hideVisuals(GO);
        }
        foreach (GameObject GO in boardVisuals.buttonObjects)
        {
            boardVisuals.hideVisuals(GO);
        }

        StartState(State.INTRO);		
    }

    void Update()
    {
        bool allJoined = true;

        for (int i = 0; i < boardLogic.numPlayers; i++)
        {
            // Any direction from a player who hasn't joined counts as joining.
            if (boardLogic.GetCurrentInput(i) != BoardLogic.Direction.NONE && !hasJoined[i])
            {
                boardLogic.playerList[i].playerObject.GetComponent<PlayerVisuals>().PlayerJoin();
                hasJoined[i] = true;
                playersJoined++;
            }
            else
            {
                allJoined = false;
            }
        }

        // Once all 8 have joined during INTRO, the sequence starts without the Space key.
        if (playersJoined >= 8 && state == State.INTRO)
        {
            EndState();
            StartState(State.HEARTS);
        }

        bool allReady = true;
        if (playersJoined >= 2)
        {
            for (int i = 0; i < boardLogic.numPlayers; i++)
            {
                if (boardLogic.GetCurrentInput(i) == BoardLogic.Direction.NONE &&
                    boardLogic.playerList[i].playerObject.GetComponent<PlayerVisuals>().active)
                {
                    allReady = false;
                }
            }
        }
        else
        {
            allReady = false;
        }

        // From INTRO, Space slides the intro out and starts HEARTS. From later states it starts
        // the next state at once, without EndState's slide-out.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (state == State.READY || state == State.JOIN || state == State.INTRO)
            {
                EndState();
                StartState(State.HEARTS);
            }
            else if (state == State.HEARTS)
            {
                StartState(State.BUTTONS);
            }
            else if (state == State.BUTTONS)
            {
                StartState(State.MOVE);
            }
            else if (state == State.MOVE)
            {
                StartState(State.COUNTDOWN);
            }
        }

    }

    public void StartState(State state)
    {
        // Set first because EndState, called later by the tween, branches on it.
        this.state = state;

        if (state == State.INTRO)
        {
            // Text and controller prompts start off screen at x -30 or 35 and slide to fixed spots
            // over 1 s.
            introTextObject = Instantiate(introTextPrefab, new Vector3(-30, 8.5f, 0), Quaternion.identity);
            Vector3 newPos = new Vector3(4.8f, 7.3f, 0);
            iTween.MoveTo(introTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut", "time", 1f, "delay", textStartDelay));

            leftContObject = Instantiate(leftContPrefab, new Vector3(-30, 0, 0), Quaternion.identity);
            newPos = new Vector3(-11.5f, 0, 0);
            iTween.MoveTo(leftContObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut", "time", 1f, "delay", textStartDelay));

            rightContObject = Instantiate(rightContPrefab, new Vector3(35, 0, 0), Quaternion.identity);
            newPos = new Vector3(11.5f, 0, 0);
            iTween.MoveTo(rightContObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut", "time", 1f, "delay", textStartDelay));
        }
        if(state == State.HEARTS)
        {
            foreach (GameObject GO in boardVisuals.heartObjects)
            {
                // Drops each heart from above onto its own place.
                boardVisuals.DropObject(GO.transform.position, GO);
            }

            heartTextObject = Instantiate(heartTextPrefab, new Vector3(-30, 8.5f, 0), Quaternion.identity);
            Vector3 newPos = new Vector3(Camera.main.transform.position.x, 8.5f, 0);
            // When the slide-in ends, iTween calls EndState on this object, which holds the text
            // for textDelay and then starts BUTTONS.
            iTween.MoveTo(heartTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut",
                "oncomplete", "EndState", "oncompletetarget", gameObject, "time", 1f, "delay", textStartDelay));
        }

        if (state == State.BUTTONS)
        {
            // Removes the heart text before the button text arrives.
            Destroy(heartTextObject);

            foreach (GameObject GO in boardVisuals.buttonObjects)
            {
                boardVisuals.DropObject(GO.transform.position, GO);
            }

            buttonTextObject = Instantiate(buttonTextPrefab, new Vector3(-30, 9f, 0), Quaternion.identity);
            Vector3 newPos = new Vector3(Camera.main.transform.position.x - 2, 9f, 0);
            iTween.MoveTo(buttonTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut",
                "oncomplete", "EndState", "oncompletetarget", gameObject, "time", 1f, "delay", textStartDelay));
        }

        if (state == State.MOVE)
        {
            Destroy(buttonTextObject);

            // The move text reuses the buttonTextObject field, so MOVE's EndState and COUNTDOWN
            // act on it.
            buttonTextObject = Instantiate(moveTextPrefab, new Vector3(-30, 8.5f, 0), Quaternion.identity);
            Vector3 newPos = new Vector3(Camera.main.transform.position.x, 8.5f, 0);
            iTween.MoveTo(buttonTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut",
                "oncomplete", "EndState", "oncompletetarget", gameObject, "time", 1f, "delay", textStartDelay));
        }

        if (state == State.COUNTDOWN)
        {
            Destroy(buttonTextObject);
            // countDownPrefab is activated in place, not instantiated.
            countDownPrefab.SetActive(true);
            // startGame is also posted by the G key in BoardLogic.
            MessageKit.post(Messages.startGame);
        }
    }

    /// <summary>
    /// Slides the current screen's objects off. For INTRO nothing is chained, so callers start the
    /// next state themselves. For HEARTS, BUTTONS and MOVE, the tween's oncomplete calls StartState
    /// with the next state once textDelay and the 1 s slide have passed.
    /// </summary>
    public void EndState()
    {
        print("End State...");

        if (this.state == State.INTRO)
        {
            Vector3 newPos = new Vector3(35, 8.5f, 0);
            iTween.MoveTo(introTextObject, iTween.Hash("position", newPos, "easetype", "easeineaseout",
                         "oncompletetarget", gameObject, "time", 1f));

            newPos = new Vector3(-35, 0, 0);
            iTween.MoveTo(leftContObject, iTween.Hash("position", newPos, "easetype", "easeineaseout", "time", 1f));

            newPos = new Vector3(35, 0, 0);
            iTween.MoveTo(rightContObject, iTween.Hash("position", newPos, "easetype", "easeineaseout", "time", 1f));
        }

        else if (this.state == State.HEARTS)
        {
            Vector3 newPos = new Vector3(30, 8.5f, 0);
            // Example: the HEARTS text arrives 1.2 s after its state starts, waits 3 s and reaches
            // x 30 at 5.2 s, when BUTTONS starts.
            iTween.MoveTo(heartTextObject, iTween.Hash("position", newPos, "easetype", "easeineaseout",
                "oncompletetarget", gameObject, "oncomplete", "StartState", "oncompleteparams", State.BUTTONS, "time", 1f, "delay", textDelay));
        }

        else if (state == State.BUTTONS)
        {
            Vector3 newPos = new Vector3(30, 8.5f, 0);
            iTween.MoveTo(buttonTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut",
                "oncompletetarget", gameObject, "oncomplete", "StartState", "oncompleteparams", State.MOVE, "time", 1f, "delay", textDelay));
        }

        else if (state == State.MOVE)
        {
            Vector3 newPos = new Vector3(30, 8.5f, 0);
            iTween.MoveTo(buttonTextObject, iTween.Hash("position", newPos, "easetype", "easeInEaseOut",
                "oncompletetarget", gameObject, "oncomplete", "StartState", "oncompleteparams", State.COUNTDOWN, "time", 1f, "delay", textDelay));
        }
    }
}
