using UnityEngine;

public class EyeBodyTracker : MonoBehaviour
{
    public Transform _trackPosition;

	// Update is called once per frame
	void Update () {
        // Copies the world position each frame. Rotation and scale are not followed.
        transform.position = _trackPosition.position;
	}
}
