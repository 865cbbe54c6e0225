/*
 * Listens for draw, light-win and dark-win messages and spawns the matching banner at (0, 20). Six
 * seconds later it fades this sprite in while fading the music out, then loads a scene at the
 * ten-second mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Prime31.MessageKit;

public class WinnerScript : MonoBehaviour {

	public GameObject draw;
	public GameObject lightwin;
	public GameObject darkwin;
	public AudioSource bgm;
	private SpriteRenderer sprend;
	private bool fade;
	private float lerpVal;

	// Use this for initialization
	void Start () {
		MessageKit.addObserver(Messages.drawGame, Draw);
		MessageKit.addObserver(Messages.lightTeamWins, LightTeam);
		MessageKit.addObserver(Messages.darkTeamWins, DarkTeam);
		sprend = GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Removing the same handlers that Start registered stops the message hub from calling back
	/// into this destroyed object.
	/// </summary>
	void OnDestroy()
	{
		MessageKit.removeObserver(Messages.drawGame, Draw);
		MessageKit.removeObserver(Messages.lightTeamWins, LightTeam);
		MessageKit.removeObserver(Messages.darkTeamWins, DarkTeam);	
	}
	// Update is called once per frame
	void Update () {
		if(fade){
			float fadeScreen = Mathf.Lerp(0f, 1f, lerpVal);
			sprend.color = new Color(sprend.color.r, sprend.color.g, sprend.color.b, fadeScreen);

			float fadeSong = Mathf.Lerp(1f, 0f, lerpVal);
			bgm.volume = fadeSong;
			// At 0.5 per second, lerpVal reaches 1 after two seconds; Lerp clamps, so later frames
			// keep full opacity and silence.
			lerpVal = lerpVal + (0.5f * Time.deltaTime);
		}
	}

	private void Draw(){
		Instantiate(draw, new Vector2(0,20), Quaternion.identity);
		StartCoroutine(EndGame());
	} 

	private void DarkTeam(){
		Instantiate(darkwin, new Vector2(0,20), Quaternion.identity);
		StartCoroutine(EndGame());
	}

	private void LightTeam(){
		Instantiate(lightwin, new Vector2(0,20), Quaternion.identity);
		StartCoroutine(EndGame());
	}

	private IEnumerator EndGame(){
		yield return new WaitForSeconds(6);
		fade = true;
		yield return new WaitForSeconds(4);
		SceneManager.LoadScene("Pelvavio_Scene");
	}
}
