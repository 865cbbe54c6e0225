/*
 * Picks one sprite at random from the inspector array and shows it on this object's SpriteRenderer
 * at start.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class UseRandomSprite : MonoBehaviour 
{
	public Sprite[] possibleSprites;
	private SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
		spriteRenderer.sprite = possibleSprites [Random.Range (0, possibleSprites.Length)];
	}

}
