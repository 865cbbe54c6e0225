/*
 * Plays a one-shot shine by stepping the sprite through _shineSprites, holding each for
 * _timeBetweenSwaps seconds; the last sprite stays shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31.MessageKit;

public class Shine : MonoBehaviour
{
    public List<Sprite> _shineSprites;
    public SpriteRenderer _spriteRenderer;
    public float _timeBetweenSwaps = 0.1f;

	void Start() {
	}

	void OnDestroy() {
	}

    public void ShineHeart() {
        StartCoroutine(ShineCoroutine());
    }

	IEnumerator ShineCoroutine() {
		for (int i = 0; i < _shineSprites.Count; i++)
		{
			_spriteRenderer.sprite = _shineSprites[i];
			yield return new WaitForSeconds(_timeBetweenSwaps);
		}
	}
}
