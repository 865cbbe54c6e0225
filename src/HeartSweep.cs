/*
 * Sweeps the object across at random intervals. Update counts down a timer drawn from the range in
 * _randomSweepTime. Below zero, it redraws the timer and starts a coroutine that lerps X from the
 * start transform to the end transform over _timeBetweenPositions. Any Heart-tagged collider it
 * enters is made to shine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31.MessageKit;

public class HeartSweep : MonoBehaviour
{
    public Transform _startPosition;
    public Transform _endPosition;
    public Vector2 _randomSweepTime;
    public float _timeBetweenPositions = 2f;
    private float _sweepTimer;

    // Use this for initialization
    void Start()
    {
        transform.position = _startPosition.position;
        _sweepTimer = Random.Range(_randomSweepTime.x, _randomSweepTime.y);
    }

    IEnumerator HeartSweepCoroutine() {
		transform.position = _startPosition.position;
		var startX = _startPosition.position.x;
		var endX = _endPosition.position.x;

        float timer = 0;
		while(timer < _timeBetweenPositions) {
			// Y and Z are forced to 0 while sweeping; the final snap uses the end transform's full
			// position.
			transform.position = new Vector3(Mathf.Lerp(startX, endX, timer / _timeBetweenPositions), 0, 0);
			timer += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		transform.position = _endPosition.position;
	}

    // Update is called once per frame
    void Update()
    {
        _sweepTimer -= Time.deltaTime;
        if (_sweepTimer < 0) {
            // An interval shorter than _timeBetweenPositions lets sweeps overlap, and both write
            // the position.
            _sweepTimer = Random.Range(_randomSweepTime.x, _randomSweepTime.y);
            StartCoroutine(HeartSweepCoroutine());
        }
    }

	void OnTriggerEnter2D(Collider2D other)	{
        if (other.CompareTag("Heart")) {
            other.GetComponent<Shine>().ShineHeart();            
        }
	}
}
