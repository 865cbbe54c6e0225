/*
 * Picks the body sprite for _playerNumber, with player 1 at index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBody : MonoBehaviour {
	public List<Sprite> _bodySprites;
	public SpriteRenderer _spriteRenderer;
    [Range(1, 4)]
	public int _playerNumber = 1;

	// Use this for initialization
	void Start () {
		// This check only logs; the indexing below still runs afterwards.
		if (_bodySprites.Count < 4 || _playerNumber > 4 || _playerNumber < 1) {
			Debug.LogError("Body error ;)");
		}

		_spriteRenderer.sprite = _bodySprites[_playerNumber - 1];
	}
}
