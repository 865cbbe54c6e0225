/*
 * Plays the attached AudioSource when startGame is posted. StopMusic stops the same source but has
 * no subscription here.
 */
using UnityEngine;
using Prime31.MessageKit;

public class MusicController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        MessageKit.addObserver(Messages.startGame, StartMusic);
    }
	
    void OnDestroy() {
        MessageKit.removeObserver(Messages.startGame, StartMusic);
    }

    void StartMusic() {
        GetComponent<AudioSource>().Play();
    }

    void StopMusic() {
        GetComponent<AudioSource>().Stop();
    }
}
