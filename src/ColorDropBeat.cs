/*
 * On each major beat, spawns a sweep trigger tinted with a random colour. It also fades the camera
 * background to a paler, brighter version of that colour. A draw or either team's win stops this.
 */
using UnityEngine;
using Prime31.MessageKit;

public class ColorDropBeat : MonoBehaviour {
	public GameObject _colorTrigger;
	public ChangeCameraBGColor cameraColor;
	private bool _allowedToDoIt;

	void Start () {
		// StopIt clears this flag and nothing here sets it again, so after a game ends the effect
		// stays off.
		_allowedToDoIt = true;
		MessageKit.addObserver(Messages.majorBeat, DoThatColorThang);
		MessageKit.addObserver(Messages.drawGame, StopIt);
		MessageKit.addObserver(Messages.darkTeamWins, StopIt);
		MessageKit.addObserver(Messages.lightTeamWins, StopIt);
	}

	void OnDestroy() {
		MessageKit.removeObserver(Messages.majorBeat, DoThatColorThang);
		MessageKit.removeObserver(Messages.drawGame, StopIt);
		MessageKit.removeObserver(Messages.darkTeamWins, StopIt);
		MessageKit.removeObserver(Messages.lightTeamWins, StopIt);
	}

	void StopIt() {
		_allowedToDoIt = false;
	}

	void DoThatColorThang() {
		if (_allowedToDoIt) {

			// Generate random
			var newColor = Random.ColorHSV(
                0.0f, 1.0f, 
                0.4f, 0.41f, 
                0.73f, 0.74f);

			// Instantiate trigger and set color
			var newColorTrigger = Instantiate(_colorTrigger, transform.position, Quaternion.identity);
			// The colour is set right after Instantiate, so the sweep holds it before its own
			// Start runs.
			newColorTrigger.GetComponent<TileSweep>()._color = newColor;

            float h,s,v;
            Color.RGBToHSV(newColor, out h, out s, out v);
            // Halving saturation and scaling value by 1.3 lightens the backdrop: S 0.4 and V 0.73
            // become 0.2 and about 0.95.
            s *= 0.5f;
            v *= 1.3f;
            newColor = Color.HSVToRGB(h, s, v);

            cameraColor.ChangeToColor(newColor);
		}
	}
}
