/*
 * On Press, shows the pressed sprite, posts a screen shake (amplitude 0.5, 0.8 seconds) and plays
 * particles. It then posts the dark or light button message for _color and spawns each
 * _dropOnPress prefab at the button.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.MessageKit;
using Rewired;

public class ButtonPress : MonoBehaviour {
	public Sprite _pressedSprite;
	public SpriteRenderer _spriteRenderer;
    public GameColor _color;
    public List<GameObject> _dropOnPress;
    public ParticleSystem _pressButtonParticles;

	public void Press() {
		_spriteRenderer.sprite = _pressedSprite;

		MessageKit<float, float>.post(Messages.screenShake, 0.5f, 0.8f);
		_pressButtonParticles.Play();

        // Any color other than dark posts the light message.
        if (_color == GameColor.dark) {
			MessageKit.post(Messages.darkButtonPressed);
		}
		else {
			MessageKit.post(Messages.lightButtonPressed);
		}

        foreach (GameObject obj in _dropOnPress) {
            Instantiate(obj, transform.position, Quaternion.identity);
        }
    }
}
