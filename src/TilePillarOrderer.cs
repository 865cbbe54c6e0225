/*
 * Sets the draw order once at Start: lower, further-left pillars get a higher order and draw in
 * front.
 */
using UnityEngine;

public class TilePillarOrderer : MonoBehaviour
{
	public SpriteRenderer _spriteRenderer;

	void Start () {
		_spriteRenderer.sortingOrder = (int)(-transform.position.y * 10f - transform.position.x * 20f) - 1000;
	}
}
