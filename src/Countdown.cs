/*
 * Acts as the beat clock. After startGame, Update advances one step every _timeBetweenSteps, shows
 * the current sprite and posts minorBeat, or majorBeat when the count reaches zero, then wraps. A
 * game end hides the child sprite and the go particle but leaves started set, so beats keep being
 * posted.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.MessageKit;

public class Countdown : MonoBehaviour {
	private float _timer;
	private int _beat;
	public float _timeBetweenSteps = 1f;

	public SpriteRenderer _spriteRenderer;
	public List<Sprite> _countdownSprites;
	public ParticleSystem _goParticle;

	private bool _isCounting;
	private bool started;

	// Use this for initialization
	void Start () {
		_timer = 0;
		_beat = 3;
		_isCounting = false;
		started = false;
		MessageKit.addObserver(Messages.startGame, StartCountdown);
        MessageKit.addObserver(Messages.drawGame, StopCountdown);
        MessageKit.addObserver(Messages.lightTeamWins, StopCountdown);
        MessageKit.addObserver(Messages.darkTeamWins, StopCountdown);
    }

    void OnDestroy() {
		MessageKit.removeObserver(Messages.startGame, StartCountdown);
        MessageKit.removeObserver(Messages.drawGame, StopCountdown);
        MessageKit.removeObserver(Messages.lightTeamWins, StopCountdown);
        MessageKit.removeObserver(Messages.darkTeamWins, StopCountdown);
    }

    void StartCountdown() {
		// started gates Update; _isCounting only decides whether the go particle plays.
		started = true;
		_isCounting = true;
		var mapSprites = GetComponentInChildren<SpriteRenderer>();
		mapSprites.enabled = true;
	}

    void StopCountdown() {
        _goParticle.gameObject.SetActive(false);
        var mapSprites = GetComponentInChildren<SpriteRenderer>();
        mapSprites.enabled = false;
    }

	// Update is called once per frame
	void Update () {
		if (started) {
			_timer += Time.deltaTime;

			if (_timer > _timeBetweenSteps) {
				// Subtracting the step, rather than zeroing the timer, carries leftover time
				// forward so the beats don't drift.
				_timer -= _timeBetweenSteps;
				_beat--;

				// _beat runs 2, 1, 0 on the first pass, then 3, 2, 1, 0 after the reset to 4.
				// _countdownSprites therefore needs at least four entries.
				_spriteRenderer.sprite = _countdownSprites[_beat];

				if (_beat > 0) {
					MessageKit.post(Messages.minorBeat);
				}
				else {
					MessageKit.post(Messages.majorBeat);
					if (_isCounting) {
						_goParticle.Play();
					}
					_beat = 4;
				}
			}
		}
	}
}
