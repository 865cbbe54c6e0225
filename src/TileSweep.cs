/*
 * An expanding trigger that sweeps over the board. Start rotates it 45 degrees about Z. A
 * coroutine grows its scale from _startScale to _endScale over _timeToEnd and then destroys it.
 * Each tile it touches is recoloured, dipped or both, according to _animationType. Button-hit
 * sweeps also hide players of the matching colour and spawn a death effect at each.
 */
using UnityEngine;
using System.Collections;

public class TileSweep : MonoBehaviour {
    public AnimationType _animationType;
    public Color _darkButtonPressedColor;
    public Color _lightButtonPressedColor;

    public Color _color;
    private Transform _transform;

    public float _startScale = 1f;
    public float _endScale = 5f;

    public float _timeToEnd = 0.8f;

    public GameObject playerDeath;

    void Start() {
        _transform = transform;

        _transform.eulerAngles = new Vector3(0, 0, 45f);

        StartCoroutine(GetBigCoroutine());
    }

    IEnumerator GetBigCoroutine() {
        _transform.localScale = new Vector3(_startScale, _startScale, 1);

        float timer = 0;
        while(timer < _timeToEnd) {
            // With the defaults 1 to 5 over 0.8 seconds, at timer 0.4 the scale is 3.
            float newScale = Mathf.Lerp(_startScale, _endScale, timer / _timeToEnd);
            _transform.localScale = new Vector3(newScale, newScale, 1);
            timer += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        _transform.localScale = new Vector3(_endScale, _endScale, 1);
        Destroy(gameObject);
    }

	void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Tile"))
        {
            // _color is the random colour the spawner assigns; the button-hit types use their own
            // fixed colours instead.
            if (_animationType == AnimationType.color) {
                other.GetComponent<TileChangeColor>().ChangeColor(_color);
            }
            else if (_animationType == AnimationType.shake) {
                other.GetComponent<TileShake>().Shake();
            }
            else if (_animationType == AnimationType.darkbuttonhit) {
                // A button hit both tints the tile with the team colour and makes it dip.
                other.GetComponent<TileChangeColor>().ChangeColor(_darkButtonPressedColor);
                other.GetComponent<TileShake>().Shake();
            }
            else if (_animationType == AnimationType.lightbuttonhit) {
                other.GetComponent<TileChangeColor>().ChangeColor(_lightButtonPressedColor);
                other.GetComponent<TileShake>().Shake();
            }
            else {
                Debug.LogWarning("Unrecognized animationType");
            }
        }
        
        // kill players in the maze
        else if (other.CompareTag("LightPlayer"))
        {
            // Only a light-button sweep affects LightPlayer, and only a dark-button sweep affects
            // DarkPlayer; other types pass over players.
            if (_animationType == AnimationType.lightbuttonhit)
            {
                // Deactivates the first child rather than the player object, so the tagged object
                // with this collider stays active.
                other.transform.GetChild(0).gameObject.SetActive(false);
                Instantiate(playerDeath, other.transform.position, Quaternion.identity);
            }
        }

        else if (other.CompareTag("DarkPlayer"))
        {
            if (_animationType == AnimationType.darkbuttonhit)
            {
                other.transform.GetChild(0).gameObject.SetActive(false);
                Instantiate(playerDeath, other.transform.position, Quaternion.identity);
            }
        }
    }

	void OnTriggerStay2D(Collider2D other)
	{
        // While a tile overlaps a button-hit sweep, its team colour is reapplied every physics
        // step, so a tint from another sweep in between is overwritten. Colour and shake sweeps do
        // nothing here.
        if (other.CompareTag("Tile"))
        {
            if (_animationType == AnimationType.darkbuttonhit) {
                other.GetComponent<TileChangeColor>().ChangeColor(_darkButtonPressedColor);
            }
            else if (_animationType == AnimationType.lightbuttonhit) {
                other.GetComponent<TileChangeColor>().ChangeColor(_lightButtonPressedColor);
            }
        }
	}
}
