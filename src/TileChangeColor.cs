/*
 * Tints the tile and its pillar together with the same colour.
 */
using UnityEngine;

public class TileChangeColor : MonoBehaviour
{
	public SpriteRenderer _tileSpriteRenderer;
	public SpriteRenderer _pillarSpriteRenderer;
	public void ChangeColor(Color toColor) {
		_tileSpriteRenderer.color = toColor;
		_pillarSpriteRenderer.color = toColor;
	}
}
