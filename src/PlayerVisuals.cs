/*
 * Animates a player piece with iTween and tracks its animation state. Move tweens to a target.
 * Bounce and CantMove add a bouncing tween with a punch scale. PlayerJoin drops the piece in from
 * the screen's top edge. The tweens call EndState on completion, which sets IDLE. The bounce
 * tweens call StartState(BOUNCE) when they begin. The state starts as OUT.
 */
using UnityEngine;

public class PlayerVisuals : MonoBehaviour {
    public const float moveSpeed = 1f;
    public const float bounceSpeed = 2f;

    public AudioClip[] grunts;

    enum State {
        IDLE, MOVE, BOUNCE, OUT
    }

    State state;

    float startTime;
    float journeyLength;

    Vector3 startPos;
    Vector3 endPos;

    public bool active;

    void Start() {
        StartState(State.OUT);
    }

    public void Move(Vector3 endPos) {
        StartState(State.MOVE);
        // State becomes MOVE immediately; with the 0.1-second delay and moveSpeed 1, EndState runs
        // about 1.1 seconds later.
        iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "easetype", "easeInEaseOut", "onComplete", "EndState", "time", moveSpeed, "delay", .1f));
    }

    public void Bounce(Vector3 endPos) {
        // The integer Random.Range excludes 2, so only grunts 0 and 1 play and the array needs at
        // least two clips.
        int rand = Random.Range(0, 2);
        GetComponent<AudioSource>().PlayOneShot(grunts[rand]);

        // bounceSpeed * 0.25 gives a 0.5-second bounce that starts 0.3 seconds after the call,
        // together with the punch scale.
        iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "easetype", "easeOutBounce", "onComplete", "EndState", "onStart", "StartState", "onstartparams", State.BOUNCE, "time", bounceSpeed*0.25f, "delay", .3f));
        iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 0f), "time", bounceSpeed * 0.25f, "delay", .3f));
    }

    public void CantMove(Vector3 attemptPos) {

        // The position is captured before any tween starts, so the bounce-back target is where the
        // piece stood at call time.
        Vector3 initPos = transform.position;

        // Move to attempted position
        iTween.MoveTo(gameObject, iTween.Hash("position", attemptPos, "easetype", "easeInEaseOut", "onComplete", "EndState", "time", moveSpeed));

        // Move back to init position
        iTween.MoveTo(gameObject, iTween.Hash("position", initPos, "easetype", "easeOutBounce", "onComplete", "EndState", "onStart", "StartState", "onstartparams", State.BOUNCE, "time", bounceSpeed * 0.25f, "delay", .1f));
        iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 0f), "time", bounceSpeed * 0.25f, "delay", .1f));
    }

    public void PlayerJoin() {

        Vector3 initPos = transform.position;
        Vector3 outPos;

        // The camera-to-piece Z distance lets viewport y = 1 be converted to world space at the
        // piece's depth.
        float dist = (transform.position - Camera.main.transform.position).z;
        float top = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, dist)).y;

        // Out pos
        outPos = new Vector3(transform.position.x, top);

        // Set out pos
        transform.position = outPos;

        // Make visible
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer r in renderers) {
            r.enabled = true;
        }

        // Go back to initial pos
        active = true;
        // The piece returns from the top edge to its original position over 0.5 seconds.
        iTween.MoveTo(gameObject, iTween.Hash("position", initPos, "easetype", "easeOutBounce", "onComplete", "EndState", "time", bounceSpeed * 0.25f, "delay", 0.1f));
    }

    void StartState(State state) {
        this.state = state;
    }

    void EndState() {
        state = State.IDLE;
    }
}
