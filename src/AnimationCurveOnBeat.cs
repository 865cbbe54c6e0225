/*
 * Pulses the object's scale on each beat by sampling a curve over _animationTime. Minor and major
 * beats use separate curves. The X scale read in Start is the base that every pulse multiplies and
 * returns to.
 */
using UnityEngine;
using System.Collections;
using Prime31.MessageKit;

public class AnimationCurveOnBeat : MonoBehaviour {
	public AnimationCurve _scaleOnMinorBeat;
	public AnimationCurve _scaleOnMajorBeat;
	public float _animationTime;

	private float _initialScale;
	private Transform _transform;

	void Start () {
		MessageKit.addObserver(Messages.minorBeat, MinorBeat);
		MessageKit.addObserver(Messages.majorBeat, MajorBeat);

        _transform = transform;
        // Only X is read, so X and Y both scale from it and Z is held at 1.
        _initialScale = _transform.localScale.x;
	}

	void OnDestroy() {
		MessageKit.removeObserver(Messages.minorBeat, MinorBeat);
		MessageKit.removeObserver(Messages.majorBeat, MajorBeat);
	}

	void MinorBeat() {
		StartCoroutine(BeatCoroutine(_scaleOnMinorBeat));
	}

	void MajorBeat() {
        StartCoroutine(BeatCoroutine(_scaleOnMajorBeat));
	}

	/// <summary>
	/// Running pulses are not stopped, so a beat that arrives mid-pulse starts a second coroutine
	/// and both write localScale.
	/// </summary>
	IEnumerator BeatCoroutine(AnimationCurve animationCurve) {
		float timer = 0;
		while (timer < _animationTime) {
			// With _animationTime 0.5 and timer 0.25, the curve is read at 0.5.
			float scaleMultiplier = animationCurve.Evaluate(timer / _animationTime);
			var newScale = new Vector3(_initialScale * scaleMultiplier, _initialScale * scaleMultiplier, 1f);
			_transform.localScale = newScale;
			timer += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		_transform.localScale = new Vector3(_initialScale, _initialScale, 1f);
	}
}
