/*
 * Plays the attached AudioSource when either team wins, subscribing in Start and unsubscribing in
 * OnDestroy. StopMusic stops the same source but has no subscription here.
 */
using UnityEngine;
using Prime31.MessageKit;

public class CheerController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        MessageKit.addObserver(Messages.lightTeamWins, StartMusic);
        MessageKit.addObserver(Messages.darkTeamWins, StartMusic);
    }
	
    void OnDestroy() {
        MessageKit.removeObserver(Messages.lightTeamWins, StartMusic);
        MessageKit.removeObserver(Messages.darkTeamWins, StartMusic);
    }

    void StartMusic() {
        GetComponent<AudioSource>().Play();
    }

    void StopMusic() {
        GetComponent<AudioSource>().Stop();
    }
}
