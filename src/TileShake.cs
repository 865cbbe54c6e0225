/*
 * Shake makes the tile dip through its Animator's "dip" trigger. ShakeCoroutine instead jitters
 * localPosition within _amplitude of the position saved in Start for _shakeTime seconds, then
 * snaps back.
 */
using UnityEngine;
using System.Collections;

public class TileShake : MonoBehaviour {
    public Animator _tileAnimator;
	public float _shakeTime = 0.5f;
	public float _amplitude = 0.5f;
	private Vector3 _initialPosition;

	private Transform _transform;

	void Start() {
		_transform = transform;
		_initialPosition = transform.position;

	}

	public void Shake() {
        _tileAnimator.SetTrigger("dip");
	}

	IEnumerator ShakeCoroutine() {
		float timer = 0;
		while(timer < _shakeTime) {
			_transform.localPosition = _initialPosition + (Vector3)Random.insideUnitCircle * _amplitude;
			timer += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		_transform.localPosition = _initialPosition;
	}
}
