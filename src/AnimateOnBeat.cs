/*
 * Forwards beat messages to an Animator: between Start and OnDestroy, each minor beat fires its
 * "minor" trigger and each major beat fires "major".
 */
using UnityEngine;
using Prime31.MessageKit;

public class AnimateOnBeat : MonoBehaviour {
	public Animator _beatAnimator;

	void Start () {
		MessageKit.addObserver(Messages.minorBeat, MinorBeat);
		MessageKit.addObserver(Messages.majorBeat, MajorBeat);
	}

	void OnDestroy() {
		MessageKit.removeObserver(Messages.minorBeat, MinorBeat);
		MessageKit.removeObserver(Messages.majorBeat, MajorBeat);
	}

	void MinorBeat() {
		_beatAnimator.SetTrigger("minor");
	}

	void MajorBeat() {
		_beatAnimator.SetTrigger("major");
	}
}
