/*
 * On spawn, plays its particles, posts a small 0.1, 0.1-second screen shake and destroys itself
 * two seconds later.
 */
using UnityEngine;
using Prime31.MessageKit;

public class CollisionAnimation : MonoBehaviour {
    public ParticleSystem _particleSystem;

	// Use this for initialization
	void Start () {
        _particleSystem.Play();
		MessageKit<float, float>.post(Messages.screenShake, 0.1f, 0.1f);
        Destroy(gameObject, 2f);
	}
}
