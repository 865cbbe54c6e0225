/*
 * Breaks a heart. Both paths fire the "destroy" trigger, play particles, spawn each
 * _spawnOnDestroy part, play _clip once and destroy the object after two seconds, which leaves
 * time for these effects. The heart subscribes to the button message that matches its _color, and
 * that runs the version without a shake. DestroyHeart also posts a 0.3, 0.5-second screen shake.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.MessageKit;

public class HeartDestroy : MonoBehaviour
{
    public List<GameObject> _spawnOnDestroy;
    public ParticleSystem _heartBreakParticle;

    public Animator _destroyAnimation;
    public GameColor _color;

    public AudioClip _clip;

    void Start()
    {
        // Any color other than dark listens for the light button.
        if (_color == GameColor.dark) {
            MessageKit.addObserver(Messages.darkButtonPressed, DestroyHeartWithoutShake);
        }
        else {
            MessageKit.addObserver(Messages.lightButtonPressed, DestroyHeartWithoutShake);
        }
    }

	void OnDestroy() {
        if (_color == GameColor.dark) {
            MessageKit.removeObserver(Messages.darkButtonPressed, DestroyHeartWithoutShake);
        }
        else {
            MessageKit.removeObserver(Messages.lightButtonPressed, DestroyHeartWithoutShake);
        }
    }

	void DestroyHeartWithoutShake() {
		_destroyAnimation.SetTrigger("destroy");

		_heartBreakParticle.Play();

		// Spawn parts
		foreach(GameObject part in _spawnOnDestroy) {
			Instantiate(part, transform.position, Quaternion.identity);
		}

		GetComponent<AudioSource>().PlayOneShot(_clip);

		// The observer stays subscribed until OnDestroy, so another matching press within these
		// two seconds runs the steps again.
		Destroy(gameObject, 2f);
	}

	public void DestroyHeart() {		
		_destroyAnimation.SetTrigger("destroy");

        _heartBreakParticle.Play();

        MessageKit<float, float>.post(Messages.screenShake, 0.3f, 0.5f);

        // Spawn parts
        foreach(GameObject part in _spawnOnDestroy) {
            Instantiate(part, transform.position, Quaternion.identity);
        }

        GetComponent<AudioSource>().PlayOneShot(_clip);

		Destroy(gameObject, 2f);
	}
}
