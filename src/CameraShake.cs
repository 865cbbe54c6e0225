/*
 * Shakes the camera on screenShake messages. A coroutine stores the amplitude, sets a flag and
 * starts controller rumble. While the flag is set, Update jitters localPosition around the
 * position saved in Start. After the duration the coroutine restores that position and stops the
 * rumble.
 */
using UnityEngine;
using System.Collections;
using Prime31.MessageKit;
using Rewired;

public class CameraShake : MonoBehaviour {
	private Transform _transform;
	private Vector3 _initialPosition;

	private bool _isShaking;
	private float _amplitude;

	void Start() {
		MessageKit<float, float>.addObserver(Messages.screenShake, Shake);

		_transform = transform;
		_initialPosition = _transform.localPosition;		
	}

	void OnDestroy() {
		MessageKit<float, float>.removeObserver(Messages.screenShake, Shake);
    }

	void Update() {
		if (_isShaking) {
			// A random point inside the unit circle, scaled by amplitude, keeps the offset in the
			// XY plane within that radius.
			_transform.localPosition = _initialPosition + (Vector3)Random.insideUnitCircle * _amplitude;
		}
	}

	public void Shake(float amplitude, float duration) {
		StartCoroutine(ShakeCoroutine(amplitude, duration));
	}

	IEnumerator ShakeCoroutine(float amplitude, float duration) {
		// Overlapping shakes share these fields: the newest amplitude applies, and the first
		// coroutine to finish ends the shake.
		_amplitude = amplitude;

		_isShaking = true;

        RumbleAllControllers(1f);

        yield return new WaitForSeconds(duration);

        _isShaking = false;
        _transform.localPosition = _initialPosition;

        RumbleAllControllers(0f);
    }

    void RumbleAllControllers(float amount) {
        // Loops over numPlayers / 2 player indices; with 4 players that is players 0 and 1.
        for(int i = 0; i < BoardLogic.S.numPlayers / 2; ++i) {
            Player player = ReInput.players.GetPlayer(i);
            foreach (Joystick j in player.controllers.Joysticks) {
                if(j.supportsVibration)
                    j.SetVibration(amount, amount);
            }
        }
    }
}
